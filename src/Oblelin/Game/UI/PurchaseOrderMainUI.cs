/*
 * Modal window listing purchase orders for a building. Setup binds the building view and copies
 * the provider's order queue into m_sortedOrderInstances. It then builds a sort dropdown from the
 * SortKey values, and choosing a key sorts that list in place and rebuilds the rows. While shown,
 * the window listens for PURCHASE_ORDER_CHANGED and removes the matching row. Both sorts rank by
 * order state first, then by their main field and a tie-breaking field.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.PurchaseOrder;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Oblelin.Game.UI
{
	public class PurchaseOrderMainUI : UIModalWindow
	{
		private enum SortKey
		{
			ExpirationAscend,
			ExpirationDescend,
			RewardAscend,
			RewardDescend
		}

		[Serializable]
		private struct SortDropdownElement
		{
			public PurchaseOrderMainUI.SortKey Key;

			public LocalizedString Label;

			public Sprite Icon;
		}

		[SerializeField]
		private OblelinButton m_closeButton;

		[SerializeField]
		private EntityViewDispatcher m_buildingViewDispatcher;

		[SerializeField]
		private ListView m_orderList;

		[SerializeField]
		private PurchaseOrderListItem m_orderListItemPrefab;

		[SerializeField]
		private ScrollRect m_orderRect;

		/// <summary>
		/// GetSortViewData indexes this by (int)SortKey, so entry 0 must describe ExpirationAscend,
		/// entry 1 ExpirationDescend, and so on.
		/// </summary>
		[SerializeField]
		[EnumArray(typeof(PurchaseOrderMainUI.SortKey))]
		private PurchaseOrderMainUI.SortDropdownElement[] m_sortDropdownElements;

		[SerializeField]
		private OblelinDropdown m_sortTypeDropdown;

		private PurchaseOrderDataProvider m_dataProvider;

		/// <summary>
		/// Copy taken in Setup, sorted in place. It is the only source RefreshList reads.
		/// </summary>
		private List<PurchaseOrderInstance> m_sortedOrderInstances;

		private PurchaseOrderMainUI.SortKey m_currentSortKey;

		private SelectionList<PurchaseOrderMainUI.SortKey> m_sortSelection;

		private IconLabel GetSortViewData(PurchaseOrderMainUI.SortKey sortKey)
		{
			PurchaseOrderMainUI.SortDropdownElement sortDropdownElement = this.m_sortDropdownElements[(int)sortKey];
			return (IconLabel)(sortDropdownElement.Icon, sortDropdownElement.Label);
		}

		protected override void OnShown()
		{
			base.OnShown();
			// Subscribed on show and removed in BeforeHidden, so a hidden window ignores order
			// changes.
			this.m_closeButton.OnClick.AddListener(new UnityAction(base.RemoveWinodw));
			EventBus.AddListener<Guid>(PurchaseOrderEvents.PURCHASE_ORDER_CHANGED, new Action<Guid>(this.OnPurchaseOrderChanged));
		}

		protected override void BeforeHidden()
		{
			base.BeforeHidden();
			this.m_closeButton.OnClick.RemoveListener(new UnityAction(base.RemoveWinodw));
			EventBus.RemoveListener<Guid>(PurchaseOrderEvents.PURCHASE_ORDER_CHANGED, new Action<Guid>(this.OnPurchaseOrderChanged));
		}

		public void Setup(Entity buildingEntity)
		{
			this.m_buildingViewDispatcher.Setup(buildingEntity);
			this.m_dataProvider = new PurchaseOrderDataProvider();
			// ToList copies the queue, so orders added later do not appear until Setup runs again.
			this.m_sortedOrderInstances = this.m_dataProvider.PurchaseOrderQueue.ToList<PurchaseOrderInstance>();
			// SelectSortType is the selection callback. Apart from outside callers of the public
			// method, it is the only path to RefreshList.
			this.m_sortSelection = new SelectionList<PurchaseOrderMainUI.SortKey>(EnumTraits<PurchaseOrderMainUI.SortKey>.Values, new SelectionList<PurchaseOrderMainUI.SortKey>.OnSelectElement(this.SelectSortType), false);
			this.m_sortSelection.SetSetupOverride(delegate(Component component, PurchaseOrderMainUI.SortKey sortKey)
			{
				component.ISetup<IconLabel>(this.GetSortViewData(sortKey));
			});
			this.m_sortSelection.SelectFirst(true);
			this.m_sortTypeDropdown.Setup(this.m_sortSelection);
			// A value of 1 puts the scroll view at the top.
			this.m_orderRect.verticalNormalizedPosition = 1f;
		}

		public void RefreshList()
		{
			this.m_orderList.Clear();
			foreach (PurchaseOrderInstance purchaseOrderInstance in this.m_sortedOrderInstances)
			{
				// Unavailable orders stay in the sorted list but get no row.
				if (purchaseOrderInstance.OrderState != PurchaseOrderInstance.PurchaseOrderState.Unavailable)
				{
					this.m_orderList.Add<PurchaseOrderListItem>(this.m_orderListItemPrefab, false, null).Setup(purchaseOrderInstance);
				}
			}
		}

		private void SelectSortType(PurchaseOrderMainUI.SortKey sortKey, bool instant)
		{
			this.m_currentSortKey = sortKey;
			switch (this.m_currentSortKey)
			{
			case PurchaseOrderMainUI.SortKey.ExpirationAscend:
				this.SortByExpiration(true);
				break;
			case PurchaseOrderMainUI.SortKey.ExpirationDescend:
				this.SortByExpiration(false);
				break;
			case PurchaseOrderMainUI.SortKey.RewardAscend:
				this.SortByReward(true);
				break;
			case PurchaseOrderMainUI.SortKey.RewardDescend:
				this.SortByReward(false);
				break;
			}
			this.RefreshList();
		}

		private void SortByExpiration(bool ascend = true)
		{
			// Order state is compared ascending whatever the direction. Within one state, take a
			// descending sort with A at 3 days and B at 5: dayComparison is -1, negated to 1, so B
			// comes first. Equal days fall back to reward in the same direction.
			this.m_sortedOrderInstances.Sort(delegate(PurchaseOrderInstance a, PurchaseOrderInstance b)
			{
				if (a.OrderState != b.OrderState)
				{
					return a.OrderState.CompareTo(b.OrderState);
				}
				int dayComparison = a.GetDayLeft().CompareTo(b.GetDayLeft());
				if (dayComparison != 0)
				{
					if (!ascend)
					{
						return -dayComparison;
					}
					return dayComparison;
				}
				else
				{
					int rewardComparison = a.OrderInfo.RewardAmount.CompareTo(b.OrderInfo.RewardAmount);
					if (!ascend)
					{
						return -rewardComparison;
					}
					return rewardComparison;
				}
			});
		}

		private void SortByReward(bool ascend = true)
		{
			// Mirrors SortByExpiration with reward as the main key and days left breaking ties.
			// Ascending with rewards 100 and 200 puts the 100 order first.
			this.m_sortedOrderInstances.Sort(delegate(PurchaseOrderInstance a, PurchaseOrderInstance b)
			{
				if (a.OrderState != b.OrderState)
				{
					return a.OrderState.CompareTo(b.OrderState);
				}
				int rewardComparison = a.OrderInfo.RewardAmount.CompareTo(b.OrderInfo.RewardAmount);
				if (rewardComparison != 0)
				{
					if (!ascend)
					{
						return -rewardComparison;
					}
					return rewardComparison;
				}
				else
				{
					int dayComparison = a.GetDayLeft().CompareTo(b.GetDayLeft());
					if (!ascend)
					{
						return -dayComparison;
					}
					return dayComparison;
				}
			});
		}

		/// <summary>
		/// Removes the row whose InstanceId matches. m_sortedOrderInstances is left as is, so a
		/// later RefreshList can build that row again.
		/// </summary>
		private void OnPurchaseOrderChanged(Guid orderId)
		{
			PurchaseOrderListItem purchaseOrderListItem = null;
			for (int i = 0; i < this.m_orderList.Count; i++)
			{
				purchaseOrderListItem = (this.m_orderList[i] as PurchaseOrderListItem);
				if (purchaseOrderListItem.InstanceId == orderId)
				{
					break;
				}
			}
			this.m_orderList.Remove(purchaseOrderListItem, false);
		}
	}
}
