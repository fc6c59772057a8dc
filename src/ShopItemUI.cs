/*
 * Fills one item row by looking up the item's config for its icon, name and cost. The held
 * quantity comes from whichever storage the caller passes: the shop inventory for shelves and the
 * warehouse for tiers.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemUI : MonoBehaviour
{
    [SerializeField] private Image m_itemIcon = null;
    [SerializeField] private TextMeshProUGUI m_itemQuantity = null;
    [SerializeField] private TextMeshProUGUI m_price = null;
    [SerializeField] private TextMeshProUGUI m_itemName = null;

    public void Setup(ConfigId itemId, IStorage storage)
    {
        var itemConfig = Oblelin.Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(itemId);
        m_itemIcon.sprite = itemConfig.ItemIcon;
        int quantity = storage.GetQuantity(itemId);
        // A quantity of 5 shows as "x5".
        m_itemQuantity.text = $"x{quantity}";
        m_price.text = "$"+itemConfig.Cost;
        // A null item name is shown as an empty string.
        m_itemName.text = itemConfig.ItemName ?? "";
    }
}
