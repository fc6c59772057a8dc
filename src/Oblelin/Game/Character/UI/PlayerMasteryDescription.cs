/*
 * Fills a mastery entry's name and description texts and shows the lock icon only when the entry
 * is locked.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class PlayerMasteryDescription : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_name;
        [SerializeField] private TextMeshProUGUI m_description;
        [SerializeField] private Image m_lockIcon;

        public void Setup(string name, string description, bool locked)
        {
            m_name.text = name;
            m_description.text = description;
            m_lockIcon.enabled = locked;
        }
    }
}
