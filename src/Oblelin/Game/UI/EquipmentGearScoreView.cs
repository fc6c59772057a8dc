/*
 * Shows a gear score for the current tooltip item and, when a compared item is set, for that item
 * too. Each score comes from a slot that the equipment assign system relates to the current item's
 * config, together with each item's own level and rarity.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EquipmentGearScoreView : ViewUI<EquipmentTooltipUIData>
    {
        #region Editor
        [SerializeField] private StatItemUIWidget m_statScore;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var level = Data.CurrentEquipmentItem.Level;
            var rarity = Data.CurrentEquipmentItem.Rarity;

            IStatValue score = new FloatStatValue(GetGearScore(level, rarity), StatValueType.Integer);
            IStatValue comparedScore = new EmptyStatValue();

            if (Data.ComparedEquipmentItem != ItemQuantity.Empty)
            {
                level = Data.ComparedEquipmentItem.Level;
                rarity = Data.ComparedEquipmentItem.Rarity;
                comparedScore = new FloatStatValue(GetGearScore(level, rarity), StatValueType.Integer);
            }

            m_statScore.Setup(new StatItemUIData(score, comparedScore, Data.IsComparing));
        }

        /// <summary>
        /// The slot is always resolved from the current item's config, even when scoring the
        /// compared item. A config with no related slot scores 0.
        /// </summary>
        private int GetGearScore(int level, ItemRarity rarity)
        {
            if (Singleton<EquipmentAssignSystem>.Instance.TryGetRelatedSlotForEquipmentConfig(
                (Data.CurrentEquipmentItem.Config as EquipmentItemConfig)!, out var equipmentSlot))
            {
                return CrewExpeditionMissionHelper.CalculateEmployeeSlotGearScore(
                    equipmentSlot, level, rarity);
            }

            return 0;
        }
    }
}
