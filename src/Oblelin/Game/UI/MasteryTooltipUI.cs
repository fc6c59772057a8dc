/*
 * Holds a mastery's level, points and stat bonuses in MasteryUIData and shows them in a tooltip.
 * Setup sets the localized name, passes the level as the VALUE parameter, writes both point counts
 * and rebuilds the bonus list with one stat row per dictionary entry.
 */
using TMPro;
using System.Collections.Generic;
using Oblelin.Game.Character;
using Oblelin.Game.Localization;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct MasteryUIData
    {
        public GlobalUIConfig.MasteryInfo Info;
        public readonly int Level;
        public readonly float CurrentLevelPoints;
        public readonly float ToNextLevelPoints;
        public readonly IReadOnlyDictionary<StatKey, float> BonusDict;

        /// <summary>
        /// Progress is current points over needed points, so 30 of 120 gives 0.25. A
        /// ToNextLevelPoints of zero or less gives 1.
        /// </summary>
        public readonly float NormalizedProgress => ToNextLevelPoints > 0 ? CurrentLevelPoints / ToNextLevelPoints : 1;

        public MasteryUIData(GlobalUIConfig.MasteryInfo info, int level, 
            float currentLevelPoints, float toNextLevelPoints, IReadOnlyDictionary<StatKey, float> bonusDict)
        {
            Info = info;
            Level = level;
            CurrentLevelPoints = currentLevelPoints;
            ToNextLevelPoints = toNextLevelPoints;
            BonusDict = bonusDict;
        }
    }

    public class MasteryTooltipUI : MonoBehaviour, ISetupable<MasteryUIData>
    {
        [SerializeField] private Localize                   m_name;
        [SerializeField] private LocalizationParamsManager  m_levelParam;
        
        [SerializeField] private TMP_Text                   m_currentPoints;
        [SerializeField] private TMP_Text                   m_toNextLevelPoints;
        [SerializeField] private ListView                   m_listStatProperties;
        [SerializeField] private StatItemUIWidget           m_propertyPrefab;
    
        public void Setup(MasteryUIData data)
        {
            m_name.SetLocalizedString(data.Info.Name);
            m_levelParam.SetParameterValue("VALUE", data.Level.ToString());

            // Current points are rounded down and needed points up, so 12.7 of 99.2 shows as 12
            // and 100.
            m_currentPoints.text = $"{Mathf.Floor(data.CurrentLevelPoints)}";
            m_toNextLevelPoints.text = $"{Mathf.Ceil(data.ToNextLevelPoints)}";

            // Rows from the previous call are removed before filling.
            m_listStatProperties.Clear();
            
            foreach (var element in data.BonusDict)
            {
                var statItem = m_listStatProperties.Add<StatItemUIWidget>(m_propertyPrefab);
                // Every bonus is shown as a percent value.
                StatValueType type = StatValueType.Percent;
                statItem.Setup(element.Key, new StatItemUIData(new FloatStatValue(element.Value, type)));
            }
        }
    }
}
