/*
 * Writes a title and a body text into the locator info window's two text fields.
 */
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class LocatorInfoWindowLogic: MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI m_title;
        [SerializeField] TextMeshProUGUI m_content;

        public void SetUp(string title, string content)
        {
            m_title.text = title;
            m_content.text = content;
        }
    }
}
