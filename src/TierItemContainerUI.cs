/*
 * Shows one quality tier of items. It picks the star sprite and label for the tier, then creates a
 * ShopItemUI for each item, with quantities read from warehouse storage and a tooltip bound to the
 * item's config.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Unity.Entities;
using Oblelin.Game.Storage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TierItemContainerUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_tierName = null;
    [SerializeField] private Transform m_tierItemContainer = null;
    [SerializeField] private ShopItemUI m_shopItemUIPrefab = null;
    [SerializeField] private Image m_starImage = null;
    [SerializeField] private Sprite m_tier1Star = null;
    [SerializeField] private Sprite m_tier2Star = null;
    [SerializeField] private Sprite m_tier3Star = null;
    public void Setup(IEnumerable<ConfigId> items, int tier)
    { 
        // Only tiers 1 to 3 are handled; any other value, such as 0 or 4, leaves the star sprite
        // and label as they were.
        switch (tier)
        {
            case 1:
                m_starImage.sprite = m_tier1Star;
                m_tierName.text = "Normal";
                break;
            case 2:
                m_starImage.sprite = m_tier2Star;
                m_tierName.text = "OK:";
                break;
            case 3:
                m_starImage.sprite = m_tier3Star;
                m_tierName.text = "Delicious";
                break;
        }
        
        // Rows are appended and never cleared here, so calling Setup again on the same container
        // adds a second set.
        foreach (var item in items)
        {
            var shopItemUI = Instantiate(m_shopItemUIPrefab, m_tierItemContainer);
            shopItemUI.Setup(item, Oblelin.Engine.Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse));
            // GetComponent looks only at the item's root, so the TooltipElement must sit there;
            // otherwise tooltipElement is null and the next line throws.
            var tooltipElement = shopItemUI.GetComponent<TooltipElement>();
            // Each loop pass has its own item variable, so each tooltip looks up its own item's
            // config.
            tooltipElement.SetBinder(go => go.ISetup(Oblelin.Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(item)));
        }
    }
}
