/*
 * Shows the icon for an entity's gender, looked up in the character section of the global UI
 * config. Entities without a GenderComponent fail IsValid.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EntityGenderIconView : EntityViewUI
    {
        [SerializeField] private Image m_genderIcon = null;

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.Has<GenderComponent>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_genderIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.Character.GetGenderIcon(ECS.Get<GenderComponent>(Data).Gender);
        }
    }
}
