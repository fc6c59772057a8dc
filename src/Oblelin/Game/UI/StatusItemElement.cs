/*
 * Writes a localized title and a formatted value into one status row, either from a UiData entry
 * or from a stat key and a number. Numbers get two decimals and a leading plus only when above
 * zero, and percent values are multiplied by 100 first.
 */
using Oblelin.Game.Character;
using UnityEngine;
using TMPro;
using Oblelin.Game;
using Oblelin.Game.Localization;
using I2.Loc;
using I2.Loc.Game.Combat.Scripts.UI;

namespace Oblelin.Game.UI
{
    public class StatusItemElement : MonoBehaviour
    {
        [SerializeField] private Localize m_title;
        [SerializeField] private TMP_Text m_value;

        /// <summary>
        /// Stat key names that contain any of these substrings, compared in lower case, are shown
        /// as percents by the StatKey overload.
        /// </summary>
        private static readonly string[] PERCENT_FILTER_TERMS = new[]
        {
            "multiplier",
            "resist",
            "chance",
            "piercing"
        };

        public void Setup(UiDataKey uiDataKey, UiData uiData,bool showPlus=true)
        {
            if(m_title != null)
            {
                string key = uiDataKey.ToLocalizationKey();
                m_title.Term = key;
            }

            if (uiData == null)
            {
                // A missing entry shows as unknown. When TryGetValue fails, the previous text
                // stays.
                m_value.text = "???";
                return;
            }

            var type = uiData.Type;
            if (uiData.TryGetValue(out object val))
                {
                    if (type == UiDataType.PERCENT || type == UiDataType.INT_PERCENT || type == UiDataType.FLOAT_PERCENT)
                    {
                        
                        // For example, 0.125 shows as +12.50%, 0 as 0.00% and -0.05 as -5.00%.
                        // showPlus does not affect percent types.
                        m_value.text = (float)val > 0 ? $"+{(float)val * 100:N2}%" : $"{(float)val * 100:N2}%";
                    }
                    else if (type == UiDataType.ENUM || !showPlus)
                    {
                        m_value.text = $"{val}";
                    }
                    else
                    {
                        // N2 follows the current culture, so 1234.5 shows as +1,234.50 under an
                        // English culture.
                        m_value.text = (float)val > 0 ? $"+{(float)val:N2}" : $"{(float)val:N2}";
                    }
                }
        }

        public void Setup(StatKey statKey, float value)
        {
            if (m_title != null)
            {
                string key = statKey.ToLocalizationKey();
                m_title.Term = key;
            }
            
            if (IsTermPercent(statKey))
            {
                m_value.text = value > 0 ? $"+{value*100:N2}%" : $"{value*100:N2}%";
            }
            else
            {
                m_value.text = value > 0 ? $"+{value:N2}" : $"{value:N2}";
            }
        }

        private bool IsTermPercent(StatKey statKey)
        {
            string statKeyName = statKey.ToString().ToLower();
            
            foreach (var term in PERCENT_FILTER_TERMS)
            {
                if (statKeyName.Contains(term))
                    return true;
            }

            return false;
        }
    }
}
