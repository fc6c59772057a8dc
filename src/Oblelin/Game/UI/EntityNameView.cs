/*
 * Writes the name stored in the entity's name component into a TextMeshPro text on each refresh.
 * Entities without that component fail validation.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using System.Threading;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EntityNameView : EntityViewUI
    {
        [SerializeField] private TMP_Text m_name = null;

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.HasObject<EntityNameComponent>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_name.text = ECS.GetObject<EntityNameComponent>(Data).Name;
        }
    }
}
