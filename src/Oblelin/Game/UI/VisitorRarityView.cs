/*
 * Shows the localized rarity name of a visitor entity. The name that the global UI config returns
 * for the rarity value is passed to the I2 Localize component. Entities without a rarity component
 * fail validation.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using System.Threading;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class VisitorRarityView : EntityViewUI
    {
        [SerializeField] private I2.Loc.Localize m_rarity = null;

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.Has<VisitorRarityComponent>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            VisitorRarityType rarity = ECS.Get<VisitorRarityComponent>(Data).Value;
            m_rarity.SetLocalizedString(SingletonScriptableObject<GlobalUIConfig>.Instance.Character.GetRariryName(rarity));
        }
    }
}
