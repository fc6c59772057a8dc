/*
 * Tooltip content for an item: Setup copies an ItemConfig's name and description into its two text
 * fields, matching the ISetupable<ItemConfig> shape used by the item tooltip binders.
 */
using Oblelin.Game.Item;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

public class ShopTooltip : UIWidget, ISetupable<ItemConfig>
{
    [SerializeField] private TextMeshProUGUI m_name;
    [SerializeField] private TextMeshProUGUI m_descriptions;

    public void Setup(ItemConfig data)
    {
        m_name.text = data.ItemName;
        m_descriptions.text = data.ItemDescription;
    }
}
