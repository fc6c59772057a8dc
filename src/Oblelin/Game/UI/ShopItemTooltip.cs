/*
 * Shop tooltip bound to an item quantity plus an entity. The selling price comes from the item's
 * cost together with that entity, and the level group is shown only for equipment.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp.Economy;

namespace Oblelin.Game.UI
{
    public class ShopItemTooltip : DataWidget<(ItemQuantity, Entity)>
    {
        [SerializeField]
        private GameObject m_levelGroup;

        [SerializeField]
        private IntegerTextTarget m_priceText;

        protected override void OnDataSet((ItemQuantity, Entity) data)
        {
            int itemPrice = ItemPriceHelper.CalcShopSellingPrice(data.Item1.Config.Cost, data.Item2);
            m_priceText.SetInstant(itemPrice);
            m_levelGroup.SetActive(data.Item1.IsEquipment);
        }

        /// <summary>
        /// Nothing is held from the data, so release has nothing to undo.
        /// </summary>
        protected override void OnDataRelease((ItemQuantity, Entity) data)
        {
        }
    }
}
