/*
 * Shows the sprite that the character portrait manager returns for the current entity. Only
 * entities that exist and carry a CustomizationComponent pass validation.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EntityPortraitView : EntityViewUI
    {
        [SerializeField] private Image m_portrait = null;

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.HasObject<CustomizationComponent>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_portrait.sprite = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(Data);
        }
    }
}
