/*
 * One row of the purchase order list. Setup stores the order and draws the reward, days left,
 * visitor portrait and one cost entry per required item, then sets the confirm button. The same
 * drawing reruns on every PURCHASE_ORDER_CHANGED event. Row state goes out as CanConfirm,
 * ExpireSoon and Hovering events through m_dispatcher, and hovering also highlights the cost
 * entries.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.PurchaseOrder;
using Oblelin.Game.Storage;
using System;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Oblelin.Game.UI
{
	public class PurchaseOrderListItem : UIWidget, IUICustomEventProvider, IUIEventProvider, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
	{
		[SerializeField]
		private TextMeshProUGUI m_rewardText;

		[SerializeField]
		private TextMeshProUGUI m_expirationDay;

		[SerializeField]
		private Image m_visitorPortrait;

		[SerializeField]
		private ListView m_requiredResourcesList;

		[SerializeField]
		private ItemCostUI m_itemCostPrefab;

		[SerializeField]
		private OblelinButton m_confirmButton;

		/// <summary>
		/// Assigned in Setup. InstanceId and the handlers all read it, so they assume Setup has
		/// run.
		/// </summary>
		private PurchaseOrderInstance m_purchaseOrderInstance;

		public Type AdditionalEvents
		{
			get
			{
				return typeof(PurchaseOrderListItem.OrderState);
			}
		}

		public Guid InstanceId
		{
			get
			{
				return this.m_purchaseOrderInstance.Id;
			}
		}

		private void OnEnable()
		{
			// Listeners are paired with OnDisable. Removing a new delegate works because delegates
			// to the same method on the same object compare equal.
			this.m_confirmButton.OnClick.AddListener(new UnityAction(this.OnConfirm));
			EventBus.AddListener<Guid>(PurchaseOrderEvents.PURCHASE_ORDER_CHANGED, new Action<Guid>(this.OnPurchaseOrderChanged));
		}

		private void OnDisable()
		{
			this.m_confirmButton.OnClick.RemoveListener(new UnityAction(this.OnConfirm));
			EventBus.RemoveListener<Guid>(PurchaseOrderEvents.PURCHASE_ORDER_CHANGED, new Action<Guid>(this.OnPurchaseOrderChanged));
		}

		public void Setup(PurchaseOrderInstance purchaseOrderInstance)
		{
			this.m_purchaseOrderInstance = purchaseOrderInstance;
			this.ShowInfo();
			this.ShowButton();
		}

		private void ShowInfo()
		{
			int dayLeft = this.m_purchaseOrderInstance.GetDayLeft();
			ulong rewardAmount = this.m_purchaseOrderInstance.OrderInfo.RewardAmount;
			this.m_visitorPortrait.sprite = this.m_purchaseOrderInstance.VisitorHead;
			this.m_rewardText.text = rewardAmount.ToString();
			this.m_expirationDay.text = dayLeft.ToString();
			// ExpireSoon is on when one day or less remains, for example 1, 0 or a negative count.
			this.m_dispatcher.Dispatch((UIEventMask)PurchaseOrderListItem.OrderState.ExpireSoon, dayLeft <= 1, false, default(CancellationToken));
			this.m_requiredResourcesList.Clear();
			foreach (ItemQuantity itemQuantity in this.m_purchaseOrderInstance.OrderInfo.RequiredItems)
			{
				// The last Setup argument is how many of the item the warehouse holds now, shown
				// next to the required quantity.
				int quantity = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).GetQuantity(itemQuantity.ItemID.IfItemConfigIdMatch());
				this.m_requiredResourcesList.Add<ItemCostUI>(this.m_itemCostPrefab, false, null).Setup(itemQuantity.Config, itemQuantity.Quantity, quantity);
			}
		}

		private void ShowButton()
		{
			// Confirming needs enough items and a state other than Unavailable. The same flag
			// drives the button and the CanConfirm event.
			bool canConfirm = this.m_purchaseOrderInstance.IsSufficient() && this.m_purchaseOrderInstance.OrderState != PurchaseOrderInstance.PurchaseOrderState.Unavailable;
			this.m_confirmButton.Interactable = canConfirm;
			this.m_dispatcher.Dispatch((UIEventMask)PurchaseOrderListItem.OrderState.CanConfirm, canConfirm, false, default(CancellationToken));
		}

		private void OnConfirm()
		{
			// The change event is sent only when completion succeeded. Every enabled row and the
			// main window react to it.
			if (this.m_purchaseOrderInstance.TryComplete())
			{
				EventBus.Dispatch<Guid>(PurchaseOrderEvents.PURCHASE_ORDER_CHANGED, this.m_purchaseOrderInstance.Id);
			}
		}

		private void HighlightItems(bool hightlight)
		{
			for (int i = 0; i < this.m_requiredResourcesList.Count; i++)
			{
				((ItemCostUI)this.m_requiredResourcesList[i]).ShowHighlight(hightlight);
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			this.m_dispatcher.Dispatch((UIEventMask)PurchaseOrderListItem.OrderState.Hovering, true, false, default(CancellationToken));
			this.HighlightItems(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			this.m_dispatcher.Dispatch((UIEventMask)PurchaseOrderListItem.OrderState.Hovering, false, false, default(CancellationToken));
			this.HighlightItems(false);
		}

		/// <summary>
		/// The id is ignored, so every enabled row redraws on any order change. This keeps the
		/// stock shown on all rows current after one order uses up items.
		/// </summary>
		private void OnPurchaseOrderChanged(Guid orderId)
		{
			this.ShowInfo();
			this.ShowButton();
		}

		private enum OrderState
		{
			/// <summary>
			/// Each value is a single bit (1&lt;&lt;20, 1&lt;&lt;21, 1&lt;&lt;22), cast to
			/// UIEventMask when dispatched.
			/// </summary>
			CanConfirm = 1048576,
			ExpireSoon = 2097152,
			Hovering = 4194304
		}
	}
}
