/*
 * Fills the tooltip's name and description text from the item config passed to Setup.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using TMPro;
using UnityEngine;

public class CantinaTooltip : UIWidget, ISetupable<ItemConfig>
{
    [SerializeField]
    TextMeshProUGUI m_name;

    [SerializeField]
    TextMeshProUGUI m_descriptions;

    public void Setup(ItemConfig data)
    {
        m_name.text = data.ItemName;
        m_descriptions.text = data.ItemDescription;
    }
}
