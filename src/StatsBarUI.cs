/*
 * Shows a stat's name and value and colors the value slots up to the first range entry that the
 * value does not exceed. Later slots keep their earlier color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsBarUI : MonoBehaviour
{
    [SerializeField] private Image m_icon;
    [SerializeField] private TextMeshProUGUI m_nameTMP;
    [SerializeField] private Image[] m_valueSlots;
    [SerializeField] private Color m_noValueColor;
    [SerializeField] private Color m_hasValueColor;

    public void Init(string attributeName, float statsValue, Sprite icon, float[] range = null)
    {
        m_nameTMP.text = $"{attributeName}:{statsValue}";

        if (icon != null)
        {
            m_icon.sprite = icon;
        }
        
        // Example: range {1,2,3} with value 2.5 colors slots 0 and 1 and stops at slot 2. Without
        // a range no slot changes; m_valueSlots needs at least range.Length entries.
        for (int i = 0; range != null && i < range.Length; i++)
        {
            if (statsValue <= range[i]) break;
            m_valueSlots[i].color = statsValue > i ? m_hasValueColor : m_noValueColor;
        }
    }
}
