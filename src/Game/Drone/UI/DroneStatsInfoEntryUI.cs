/*
 * One name/value row in the drone stats panel; null or empty values appear as a dash, whether set
 * through Setup or the write-only Value setter.
 */
using TMPro;
using UnityEngine;

namespace Game.Drone.UI
{
    public class DroneStatsInfoEntryUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_nameText;
        [SerializeField] private TextMeshProUGUI m_valueText;

        public string Value
        {
            set => m_valueText.text = string.IsNullOrEmpty(value) ? "-" : value;
        }

        public void Setup(string name, string value = null)
        {
            m_nameText.text = name;
            m_valueText.text = string.IsNullOrEmpty(value) ? "-" : value;
        }
    }
}
