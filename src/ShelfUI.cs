/*
 * Builds the display of one shop shelf. It labels the shelf with a one-based number and, for each
 * item config id in the shelf entity's buffer, creates a ShopItemUI that shows the item against
 * the shop inventory. Each item's tooltip is bound to that item's config.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Unity.Entities;
using Oblelin.Game.Storage;
using Oblelin.Engine.GeneralECS.Common;
using TMPro;
using UnityEngine;

public class ShelfUI : MonoBehaviour
{
    [SerializeField] private Transform m_itemContainer = null;
    [SerializeField] private ShopItemUI m_shopItemUIPrefab = null;
    [SerializeField] private TextMeshProUGUI m_shelfName;

    public void Setup(Entity shelfEntity, int shelfIndex)
    {
        // shelfIndex is zero-based, so index 0 is labelled "1".
        m_shelfName.text = (shelfIndex + 1).ToString();
        var configBuffer = ECS.GetDynamicBuffer<ConfigIdBufferElement>(shelfEntity);
        // Items are only appended here; ShopUI avoids duplicates by destroying whole shelves
        // before rebuilding them.
        foreach (var configBufferElement in configBuffer)
        {
            var shopItemUI = Instantiate(m_shopItemUIPrefab, m_itemContainer);
            shopItemUI.Setup(configBufferElement.Value, Oblelin.Engine.Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory));
            // The search includes the item's children, so the TooltipElement may sit below the
            // root; the binder keeps the config id and looks up the ItemConfig when it is invoked.
            var tooltipElement = shopItemUI.GetComponentInChildren<TooltipElement>();
            tooltipElement.SetBinder(go => go.ISetup(Oblelin.Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(configBufferElement.Value)));
        }
    }
}
