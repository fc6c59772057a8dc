/*
 * Popup for one harvested item, nudged by a random offset. If the item reached the warehouse, it
 * shows the item icon and a plus amount. Otherwise it hides the amount text and shows a separate
 * inventory-full label.
 */
using Oblelin.Engine;
using Oblelin.Game.Harvesting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Oblelin.Game.UI
{
	public class HarvestReactionEntry : ReactionEntryBase<HarvestResultItem>
	{
		[SerializeField]
		private RectTransform m_contentTransform;

		[SerializeField]
		private Image m_itemIcon;

		[SerializeField]
		private TextMeshProUGUI m_itemAmountText;

		[SerializeField]
		private TextMeshProUGUI m_inventoryFullText;

		[Header("temp stuff")]
		[SerializeField]
		private Vector2 m_randomContentMoveOffsetX;

		[SerializeField]
		private Vector2 m_randomContentMoveOffsetY;

		private readonly string m_textTemplate = "+{0}";

		private readonly string m_inventoryFullStr = "Out of Inventory";

		public override float DisplayDuration
		{
			get
			{
				// Always zero, unlike the other reaction entries, whose times come from serialized
				// fields.
				return 0f;
			}
		}

		public override void Setup(HarvestResultItem data)
		{
			if (data.HasStoredIntoWarehouse)
			{
				this.m_itemIcon.sprite = data.HarvestItem.Config.ItemIcon;
				// A quantity of 5 is shown as "+5".
				this.m_itemAmountText.text = string.Format(this.m_textTemplate, data.HarvestItem.Quantity);
				if (!this.m_itemAmountText.gameObject.activeSelf)
				{
					this.m_itemAmountText.gameObject.SetActive(true);
				}
				if (this.m_inventoryFullText.gameObject.activeSelf)
				{
					this.m_inventoryFullText.gameObject.SetActive(false);
				}
			}
			else
			{
				// The amount text gets the out-of-inventory string but is then hidden, so only
				// m_inventoryFullText is visible.
				this.m_itemAmountText.text = this.m_inventoryFullStr;
				if (this.m_itemAmountText.gameObject.activeSelf)
				{
					this.m_itemAmountText.gameObject.SetActive(false);
				}
				if (!this.m_inventoryFullText.gameObject.activeSelf)
				{
					this.m_inventoryFullText.gameObject.SetActive(true);
				}
			}
			// Each axis draws between the x and y of its range, so (-10, 10) gives -10 to 10. The
			// offset adds to the current local position, so it builds up over repeated Setup calls
			// on one instance.
			Vector2 b = new Vector2(Random.Range(this.m_randomContentMoveOffsetX.x, this.m_randomContentMoveOffsetX.y), Random.Range(this.m_randomContentMoveOffsetY.x, this.m_randomContentMoveOffsetY.y));
			RectTransform contentTransform = this.m_contentTransform;
			contentTransform.localPosition += (Vector3)b;
		}
	}
}
