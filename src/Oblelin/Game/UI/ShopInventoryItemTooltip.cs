/*
 * Inventory tooltip that adds the shop selling price, computed from the item config's cost and set
 * without animation after the base tooltip fills in.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ShopInventoryItemTooltip : InventoryItemBasicTooltip
    {
        [SerializeField]
        private IntegerTextTarget m_priceText = null;
        protected override void OnDataSet(ItemQuantity data)
        {
            base.OnDataSet(data);
            int itemPrice = ItemPriceHelper.CalcShopSellingPrice(data.Config.Cost);
            m_priceText.SetInstant(itemPrice);
        }
    }
}
