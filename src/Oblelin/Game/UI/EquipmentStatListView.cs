/*
 * Fills two stat lists for an equipment tooltip, one from the current item's base stats and one
 * from its other stats. Each row pairs the current value with the compared item's value for the
 * same key. Keys from both items are merged, so a stat that only the compared item has still gets
 * a row, with an empty current value. Encumbrance, base armor, the default key and the skill bonus
 * key range are left out. Each list is hidden when it ends up empty.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using GlobalEquipmentConfig = Game.Combat.Scripts.Equipment.GlobalEquipmentConfig;

namespace Oblelin.Game.UI
{
    public class EquipmentStatListView : ViewUI<EquipmentTooltipUIData>
    {
        #region Editor
        [SerializeField] private ListView m_listBaseStatProperties;
        [SerializeField] private ListView m_listStatProperties;
        [SerializeField] private StatItemUIWidget m_propertyPrefab;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_listBaseStatProperties.Clear();
            m_listStatProperties.Clear();
            var level = Data.CurrentEquipmentItem.Level;
            var rarity = Data.CurrentEquipmentItem.Rarity;
            var config = Data.CurrentEquipmentItem.Config as EquipmentItemConfig;
            var baseStatsData = config.EquipmentConfig.BaseStats.Data;
            var statsData = config.EquipmentConfig.Stats.Data;

            //compared equipment stats
            int comparedLevel = 1;
            ItemRarity comparedRarity = ItemRarity.Poor;
            IDictionary<StatKey, float> comparedBaseStatsData = new Dictionary<StatKey, float>();
            IDictionary<StatKey, float> comparedStatsData = new Dictionary<StatKey, float>();
            if(Data.ComparedEquipmentItem != ItemQuantity.Empty)
            {
                comparedLevel = Data.ComparedEquipmentItem.Level;
                comparedRarity = Data.ComparedEquipmentItem.Rarity;
                var comparedConfig = Data.ComparedEquipmentItem.Config as EquipmentItemConfig;
                comparedBaseStatsData = comparedConfig.EquipmentConfig.BaseStats.Data;
                comparedStatsData = comparedConfig.EquipmentConfig.Stats.Data;
            }
            FillStatList(m_listBaseStatProperties, baseStatsData, comparedBaseStatsData, 
                level, rarity, comparedLevel, comparedRarity );
            FillStatList(m_listStatProperties, statsData, comparedStatsData, 
                level, rarity, comparedLevel, comparedRarity);

            m_listBaseStatProperties.gameObject.SetActive(m_listBaseStatProperties.Count > 0);
            m_listStatProperties.gameObject.SetActive(m_listStatProperties.Count > 0);
        }

        /// <summary>
        /// The defaults of level 1 and Poor apply only if a caller omits them; both calls in
        /// Refresh pass every argument.
        /// </summary>
        private void FillStatList(ListView statContainer, IDictionary<StatKey, float> currentStatsData, 
            IDictionary<StatKey, float> comparedStatsData, int currentLevel = 1, ItemRarity currentRarity = ItemRarity.Poor, 
            int comparedLevel = 1, ItemRarity comparedRarity = ItemRarity.Poor)
        {
            var filledKeys = new List<StatKey>();
            // Union yields the current keys in their order, then the keys only the compared stats
            // have, each key once.
            var similarUnionKeys = currentStatsData.Keys.Union(comparedStatsData.Keys); 
            int counter = 0;

            foreach(var statKey in similarUnionKeys)
            {
                if(filledKeys.Contains(statKey)) continue;
                filledKeys.Add(statKey);
                // Filtered keys are skipped before a row is created, so the counter and the row
                // order cover only the rows that are shown.
                if(IsFilteredKey(statKey)) continue;
                
                var statProp = statContainer.Add(m_propertyPrefab);
                // The display type depends only on the key, so the current and compared values of
                // a stat always share a format.
                var type = StatValueHelper.GetStatValueType(statKey);
                IStatValue value = new EmptyStatValue();
                IStatValue comparedValue = new EmptyStatValue();

                if( currentStatsData.TryGetValue(statKey, out float val))
                {                    
                    // Each side passes its own item's level and rarity to GetStatValue.
                    value = new FloatStatValue(GlobalEquipmentConfig.GetStatValue(val, statKey, currentLevel, currentRarity), valueType: type);
                }
                if( comparedStatsData.TryGetValue(statKey, out float comparedVal))
                {
                    comparedValue = new FloatStatValue(GlobalEquipmentConfig.GetStatValue(comparedVal, statKey, comparedLevel, comparedRarity), valueType: type);
                }
                    
                statProp.Setup(statKey, new StatItemUIData(value, comparedValue, Data.IsComparing));
                // The row's position among the shown rows, 0 for the first.
                statProp.SetOrderInList(counter);
                counter++;
            }           
        }

        /// <summary>
        /// Returns true for keys that this view never lists.
        /// </summary>
        private bool IsFilteredKey(StatKey statKey)
        {
            if(statKey == StatKey.EncumbrancePenalty || 
               statKey == default(StatKey) || 
               statKey == StatKey.BaseArmorBonus)
            {
                return true;
                
            }            

            // The same enum range as the skill bonus list view's check. Keys between the bounds,
            // both included, are excluded here.
            if(statKey >= StatKey.AssaultLance_TimerSlow && 
               statKey <= StatKey.Skill_TimerBonus)
            {
                return true;
            }
            
            return false;
        }
    }
}
