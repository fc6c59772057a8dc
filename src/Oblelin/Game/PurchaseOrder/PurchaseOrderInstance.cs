/*
 * Tracks one visitor's purchase order: which warehouse items it needs, whether they are in stock,
 * and when it lapses. State starts Insufficient; UpdateState promotes it to Sufficient once the
 * warehouse covers every required item and marks it Unavailable when the remaining days drop below
 * zero. TryComplete turns a Sufficient order into money and consumed items, tags the visitor as
 * done and, for merchant orders, grants the merchant's corporation experience.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.PurchaseOrder
{
	[Serializable]
	public class PurchaseOrderInstance
	{
		public enum PurchaseOrderState
		{
			Sufficient,
			Insufficient,
			Unavailable
		}

		private PurchaseOrderInfo m_orderInfo;
		private PurchaseOrderState m_orderState;
		private Sprite m_visitorHead;
		private int m_remainingDays;

		private Guid m_guid;
		
		public PurchaseOrderInfo OrderInfo => m_orderInfo;
		public PurchaseOrderState OrderState => m_orderState;
		public Guid Id => m_guid;
		public Sprite VisitorHead => m_visitorHead;
		public int RemainingDays => m_remainingDays;

		/// <summary>
		/// The visitor entity, which is also given a PurchaseOrderCompletionComponent when the
		/// order completes.
		/// </summary>
		public Entity m_visitor;

		private bool m_isMerchantPurchaseOrder;
		
		public PurchaseOrderInstance(PurchaseOrderInfo purchaseOrderInfo, Entity visitor, bool isMerchantPurchaseOrder = false)
		{
			m_visitor = visitor;
			m_isMerchantPurchaseOrder = isMerchantPurchaseOrder;
			m_guid = Guid.NewGuid();
			m_orderInfo = purchaseOrderInfo;
			m_orderState = PurchaseOrderState.Insufficient;
			m_visitorHead = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(visitor);
			
			// Remaining days come from the visitor's spaceship entity and are copied once here.
			var entity = Engine.GeneralECS.Common.ECS.EntityManager.GetComponentData<HasSpaceshipComponent>(visitor).Ship;
			m_remainingDays = Engine.GeneralECS.Common.ECS.Get<RemainingDaysComponent>(entity).Value;
		}

		public int GetDayLeft()
		{
			return m_remainingDays;
		}

		public bool IsSufficient()
		{
			// The warehouse is checked each time, so an order whose items another order took is
			// not offered for confirming.
			var inventory = Singleton<InventorySystem>.Instance;
			var requiredStorage = inventory.GetStorage(StorageType.Warehouse);
			var requiredItems = m_orderInfo.RequiredItems;

			foreach (var requiredItem in requiredItems)
			{
				// Counts only warehouse items of the required type that are not equipment in use;
				// for example, needing 3 with 2 spare returns false. An order with no required
				// items is always sufficient.
				if (requiredStorage.GetQuantity((instance) =>
					    instance.ItemConfigId == requiredItem.ItemID && !ItemUtils.IsEquipmentUsed(instance)) <
				    requiredItem.Quantity)
				{
					return false;
				}
			}

			return true;
		}

		public void UpdateState()
		{
			// UpdateState never moves a Sufficient order back to Insufficient; the day check runs
			// last so expiry wins over both.
			if (m_orderState == PurchaseOrderState.Insufficient && IsSufficient())
				m_orderState = PurchaseOrderState.Sufficient;

			if (GetDayLeft() < 0)
				m_orderState = PurchaseOrderState.Unavailable;
		}

		public bool TryComplete()
		{
			if (m_orderState != PurchaseOrderState.Sufficient)
				return false;
			
			MoneyHelper.TryAddMoney(m_orderInfo.RewardAmount);

			var inventory = Singleton<InventorySystem>.Instance;
			var requiredStorage = inventory.GetStorage(StorageType.Warehouse);
			var requiredItems = m_orderInfo.RequiredItems;

			for (var i = 0; i < requiredItems.Length; i++)
			{
				var itemQuantity = requiredItems[i];
				
				requiredStorage.RemoveFrom((item) => item.ItemConfigId == itemQuantity.ItemID && !ItemUtils.IsEquipmentUsed( item), itemQuantity.Quantity);
			}

			EventBus.Dispatch<ItemQuantity[]>(PurchaseOrderEvents.PURCHASE_ORDER_CONSUMED_ITEMS, m_orderInfo.RequiredItems);

			// Marking the order Unavailable makes any later TryComplete return false, so rewards
			// are paid once.
			m_orderState = PurchaseOrderState.Unavailable;

			var ecs = Engine.GeneralECS.Common.ECS.EntityManager;
			ecs.AddComponent<PurchaseOrderCompletionComponent>(m_visitor);
			
			if (m_isMerchantPurchaseOrder)
			{
				ecs = Engine.GeneralECS.Common.ECS.EntityManager;
				var corporation = ecs.GetComponentData<MerchantCorporationComponent>(m_visitor).Corporation;
				var amount = m_orderInfo.RewardAmount;

				ecs = Engine.GeneralECS.Common.ECS.EntityManager;
				// Corporation experience equals the order's money reward.
				ecs.AddComponentData<CorporationAddExpComponent>(corporation,
					new CorporationAddExpComponent {Experience = amount});
			}

			return true;
		}
	}
}
