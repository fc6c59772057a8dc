/*
 * Modal window for recycling. Setup wraps the building entity in production view data, shows its
 * first queue in the recycler list, and shows the warehouse filtered to recyclable items. The
 * click handler is hooked when showing begins and unhooked when hiding begins, which also hides
 * any tooltip this window owns. A clicked stack is skipped if its equipment is in use and rejected
 * with a cursor message if it can't be recycled. Otherwise one unit is queued, and a full queue
 * shows a second message.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Storage;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class RecyclerWindowUI : UIModalWindow
    {
        [SerializeField]
        private EntityViewDispatcher m_buildingViewDispatcher;

        [SerializeField]
        private StorageItemViewUI m_inventoryView;

        [SerializeField]
        private RecyclerListUI m_recyclerListUI;

        [Header("mouse notification prefab")]
        [SerializeField]
        private LocalizedString m_queueFullErrorMessage;
        [SerializeField]
        private LocalizedString m_wrongItemErrorMessage;

        private ProductionViewData.Building m_building;

        /// <summary>
        /// Must run before the window is shown, since clicks read m_building; only queue 0 is used,
        /// both here and when enqueuing.
        /// </summary>
        public void Setup(Entity building)
        {
            m_building = new ProductionViewData.Building(building);
            m_recyclerListUI.Setup(m_building.Queues[0]);

            m_buildingViewDispatcher.Setup(building);
            m_inventoryView.Setup(
                Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse),
                GlobalUIConfig.Instance.DefaultItemTypeUIGroup,
                StorageExtension.IsItemRecyclable);
        }

        protected override void OnShown()
        {
            base.OnShown();
            EventBus.Dispatch(UIEvents.OPEN_RECYCLER);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();

            m_inventoryView.OnStorageItemClicked += OnInventoryClicked;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            UITooltipManager.Instance.HideInstant(this);
            m_inventoryView.OnStorageItemClicked -= OnInventoryClicked;
        }

        private void OnInventoryClicked(ItemStackInstance itemStackInstance, UnityEngine.EventSystems.PointerEventData.InputButton buttonIndex)
        {
            // Equipment in use cannot be recycled.
            if (itemStackInstance.IsEquipmentUsed())
            {
                return;
            }

            var itemConfigId = itemStackInstance.ItemConfigId;
            if (!RecyclerHelper.CanItemBeRecycled(itemConfigId))
            {
                UITooltipManager.ShowCursorMessage<UIWidget>(GlobalUIConfig.Instance.ErrorCursorTooltip, m_wrongItemErrorMessage);
                return;
            }

            // The quantity is set to 1, so each click queues one unit; for example, a stack of 12
            // takes 12 clicks.
            var addItem = itemStackInstance.QuantityData;
            addItem.Quantity = 1; // [TEMP] force adding 1 item per clicking
            if (!ProductionHelper.AddRecycleToQueue(m_building.Queues[0].Module, addItem))
            {
                // Enqueue failed due to queue full
                UITooltipManager.ShowCursorMessage<UIWidget>(GlobalUIConfig.Instance.ErrorCursorTooltip, m_queueFullErrorMessage);
            }
        }
    }
}
