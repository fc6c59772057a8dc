/*
 * A status row with an icon and an optional number. Setup picks the active or inactive sprite and
 * color set in the inspector. The two-argument overload also writes the value as text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class BuildingStatusLine: MonoBehaviour
    {
        [SerializeField]
        private Image m_statusIcon;

        [SerializeField]
        private TMPro.TMP_Text m_value;

        [SerializeField, Header("State icons")]
        private Sprite m_activeIcon;

        [SerializeField]
        private Color m_activeColor;

        [SerializeField]
        private Sprite m_inactiveIcon;

        [SerializeField]
        private Color m_inactiveColor;

        /// <summary>
        /// The one-argument form leaves any text from an earlier call unchanged.
        /// </summary>
        public void Setup(bool isActive)
        {
            m_statusIcon.sprite = isActive ? m_activeIcon : m_inactiveIcon;
            m_statusIcon.color = isActive ? m_activeColor : m_inactiveColor;
        }

        public void Setup(bool isActive, int value)
        {
            Setup(isActive);
            m_value.text = value.ToString();
        }
    }
}
