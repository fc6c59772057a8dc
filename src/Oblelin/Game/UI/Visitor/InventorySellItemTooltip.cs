/*
 * Fills an item tooltip for selling. It sets the description, every attached item view, the level
 * group for equipment, and either a price or a can't-sell group.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Visitor {
	using Oblelin.Engine;
	using Oblelin.Engine.Database;

	public class InventorySellItemTooltip : UIWidget, ISetupable<ItemQuantityRange>, ISetupable<ItemQuantity>
	{
		[SerializeField]
		private ViewUI<ItemQuantity>[] m_itemDataViews;

		[SerializeField]
		private TextTarget m_itemDescText;

		[SerializeField]
		private GameObject m_levelGroup;

		[SerializeField]
		private TextTarget m_priceText;

		[SerializeField]
		private GameObject m_priceGroup;
		[SerializeField]
		private GameObject m_cantSellGroup;
		
		public void Setup(ItemQuantityRange merchatSellItem)
		{
			// The ItemQuantity overload runs first. The merchant's current unit price then
			// replaces the config cost it wrote, and the two groups are set again from the same
			// not-for-sale flag.
			Setup(merchatSellItem.ExtractItemQuantity());
			if (!merchatSellItem.Config.IsNotForSale)
			{
				m_priceText.Set(merchatSellItem.CurrentUnitPrice.ToRawCurrencyString());
			}
			m_priceGroup.SetActive(!merchatSellItem.Config.IsNotForSale);
			m_cantSellGroup.SetActive(merchatSellItem.Config.IsNotForSale);
		}

		public void Setup(ItemQuantity data)
		{
			var itemConfig = data.Config;
			var info = itemConfig.ItemGeneralInfo;
			m_itemDescText.Set(info.Description);

			// Every attached view gets the same quantity, so an empty array just skips this step.
			for (int i = m_itemDataViews.Length, j = 0; j < i; j++)
			{
				m_itemDataViews[j].Setup(data);
			}

			if (!data.Config.IsNotForSale)
			{
				m_priceText.Set(itemConfig.Cost.ToRawCurrencyString());
			}

			// The level group shows only for equipment. Exactly one of the price group and the
			// can't-sell group is active.
			m_levelGroup.SetActive(data.IsEquipment);
			m_priceGroup.SetActive(!itemConfig.IsNotForSale);
			m_cantSellGroup.SetActive(itemConfig.IsNotForSale);
		}
	}
}
