/*
 * Shows a combat attribute as a whole-number label and a notched fill set to value divided by
 * m_maxValue.
 */
using UnityEngine;
using TMPro;
using Oblelin.Engine.UI;

namespace Oblelin.Game.Character.UI
{
    public class CombatAttributeUI : AttributeUIBase
    {
        protected const string PARAM = "VALUE";

        [SerializeField] private NotchFillUI m_notchFill = null;
        [SerializeField] protected int m_maxValue = 0;
        [SerializeField] private TextMeshProUGUI m_valueTMP = null;

        public override void Setup(float value)
        {
            m_valueTMP.text = Mathf.FloorToInt(value).ToString();
            // Example: value 7.8 with m_maxValue 10 shows "7" and a fill of 0.78; m_maxValue must
            // be positive to get a ratio.
            m_notchFill.ChangeValue(value/m_maxValue);
        }
    }
}
