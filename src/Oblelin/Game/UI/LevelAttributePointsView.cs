/*
 * Shows the attribute points from a character entity's level data object as an animated integer.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Level;
using UnityEngine;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class LevelAttributePointsView : EntityViewUI
    {
        [SerializeField]
        private IntegerTextTarget m_textValue = null;

        protected override bool IsValid(Unity.Entities.Entity data)
        {
            // Entities without BaseLevelData are rejected here, so Refresh can read it without a
            // check.
            return base.IsValid(data) && data.HasObject<BaseLevelData>();
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            BaseLevelData baseLevelData = Data.GetObject<BaseLevelData>();
            m_textValue.Set((int)baseLevelData.AttributePoints, process, instant);
        }
    }
}
