/*
 * Rebuilds the skill bonus list from the current item's stats. Each stat key in the skill bonus
 * range is mapped to the skills listed under it in the skill tree. One row per skill shows the
 * value computed from the item's level and rarity. The list hides itself when no row was added.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;

using GlobalEquipmentConfig = Game.Combat.Scripts.Equipment.GlobalEquipmentConfig;
using SkillTreeHandler = Game.Combat.Scripts.Skills.SkillTree.SkillTreeHandler;

namespace Oblelin.Game.UI
{
    public class EquipmentSkillBonusListView : ViewUI<EquipmentTooltipUIData>
    {
        #region Editor
        [SerializeField] private ListView m_listSkillBonus;
        [SerializeField] private EquipmentSkillBonusItem m_bonusItemPrefab;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_listSkillBonus.Clear();
            var level = Data.CurrentEquipmentItem.Level;
            var rarity = Data.CurrentEquipmentItem.Rarity;
            var config = Data.CurrentEquipmentItem.Config as EquipmentItemConfig;
            var data = config!.EquipmentConfig.Stats.Data;

            foreach (var statKey in data.Keys)
            {
                if(!IsSkillBonusKey(statKey)) continue;

                // A key with several skills under it adds one row per skill, and every row carries
                // the same value.
                var skillConfigs = SkillTreeHandler.GetSkillsUnderBonus(statKey);
                if(data.TryGetValue(statKey, out float value))
                {
                    foreach (var skill in skillConfigs)
                    {
                        var statValue = GlobalEquipmentConfig.GetStatValue(value, statKey, level, rarity);
                        var bonusItem = m_listSkillBonus.Add(m_bonusItemPrefab);
                        // The int cast truncates toward zero, so 2.9 shows as 2.
                        bonusItem.Setup(skill, (int)statValue);
                    }
                }
            }

            m_listSkillBonus.gameObject.SetActive(m_listSkillBonus.Count > 0);
        }

        /// <summary>
        /// Relies on the enum's numeric order: every key declared between the two bounds, both
        /// bounds included, counts as a skill bonus.
        /// </summary>
        private bool IsSkillBonusKey(StatKey statKey)
        {
            return (statKey >= StatKey.AssaultLance_TimerSlow && statKey <= StatKey.Skill_TimerBonus); 
        }
    }
}
