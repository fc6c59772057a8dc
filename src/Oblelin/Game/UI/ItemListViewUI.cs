/*
 * Shows a list of item stacks through a scroll controller driven by a simulated data count.
 * RefreshList gives the controller the item count, matches each drawn element to the item at its
 * ElementIndex, and reports through the UI event dispatcher whether the list is empty. Click
 * handlers of the InventoryItemUI elements are attached while enabled and re-attached whenever the
 * controller resizes its element array. Clicks on stacks that are not empty or invalid are
 * forwarded through OnItemClicked.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public class ItemListViewUI : ViewUI<IReadOnlyList<ItemStackInstance>>, IUICustomEventProvider
    {
        /// <summary>
        /// Extra event mask exposed through AdditionalEvents; ListEmpty is the single bit this view
        /// dispatches.
        /// </summary>
        private enum State
        {
            ListEmpty = 1 << 19
        }

        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        /// <summary>
        /// Boundless scroll controller.
        /// </summary>
        [SerializeField]
        private BoundlessScrollRectController m_listController;

        [SerializeField]
        private ListView m_itemListView;

        /// <summary>
        /// InventoryItemUI elements found in the list view at the last bind; rebuilt from scratch
        /// on each rebind.
        /// </summary>
        private readonly List<InventoryItemUI> m_inventoryElementList = new();
        public Type AdditionalEvents => _additionalEvents;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Shared empty list, so Data is not left null once the view is enabled.
        /// </summary>
        private static readonly IReadOnlyList<ItemStackInstance> _emptyList = new List<ItemStackInstance>(0);
        private static readonly Type _additionalEvents = typeof(State);
        public event Action<ItemStackInstance, PointerEventData.InputButton> OnItemClicked;
        public event Action<InventoryItemUI> OnItemSetupFinished;


        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            RefreshList();
        }

        protected override bool IsValid(IReadOnlyList<ItemStackInstance> data)
        {
            // Null is refused, so an empty list is the way to show nothing; RefreshList reads
            // Data.Count without a null check.
            return data != null;
        }

        private void RefreshList()
        {
            // The controller gets the item count first, drawn elements are then matched to items,
            // and ListEmpty is sent last as Data.Count < 1, so 0 items sets it and 3 items clears
            // it.
            m_listController.SetSimulatedDataCount(Data.Count);
            OnContentItemFinishDrawing();
            m_dispatcher.Dispatch((UIEventMask)State.ListEmpty, Data.Count < 1, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Later handlers index into Data, so a view enabled before any Setup is given the
            // shared empty list first.
            if (Data == null)
            {
                Setup(_emptyList);
            }

            BindContentElementsEvents(true);

            m_listController.OnContentItemFinishDrawing += OnContentItemFinishDrawing;
            m_listController.OnItemArrayResized += OnItemArrayResized;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            BindContentElementsEvents(false);
            m_listController.OnContentItemFinishDrawing -= OnContentItemFinishDrawing;
            m_listController.OnItemArrayResized -= OnItemArrayResized;
        }

        private void OnContentItemFinishDrawing()
        {
            IReadOnlyList<ItemStackInstance> items = Data;
            for (var i = 0; i < m_itemListView.Count; i++)
            {
                Component itemUI = m_itemListView[i];
                // Only boundless elements carry an index into Data; other children are left
                // untouched.
                if (itemUI is not BoundlessElementUI boundlessElementUI)
                {
                    continue;
                }

                var index = boundlessElementUI.ElementIndex;
                // Elements whose index is unset (-1) or past the data, e.g. index 5 with 3 items,
                // keep their old content instead of throwing.
                if (index <= -1 || index >= items.Count)
                {
                    continue;
                }

                ItemStackInstance newItem = items[boundlessElementUI.ElementIndex];
                // Setup runs only when the element has no data or holds a different stack, so
                // unchanged elements are not redrawn.
                if (!boundlessElementUI.TryGetData(out ItemStackInstance currItem) || currItem != newItem)
                {
                    boundlessElementUI.Setup(newItem);
                }
            }

            // After matching, every registered element that is active is made clickable and
            // announced through OnItemSetupFinished.
            for (var i = 0; i < m_inventoryElementList.Count; ++i)
            {
                InventoryItemUI itemUI = m_inventoryElementList[i];
                if (itemUI.isActiveAndEnabled)
                {
                    itemUI.SetInteractable(true);
                    OnItemSetupFinished?.Invoke(m_inventoryElementList[i]);
                }
            }
        }

        private void OnItemArrayResized()
        {
            // Unbinding first clears the registry and old handlers, so elements kept across the
            // resize are not subscribed or listed twice.
            BindContentElementsEvents(false);
            BindContentElementsEvents(true);
        }

        private void BindContentElementsEvents(bool bind)
        {
            for (var i = 0; i < m_itemListView.Count; ++i)
            {
                if (m_itemListView[i].TryGetComponent(out InventoryItemUI itemUI))
                {
                    if (bind)
                    {
                        itemUI.OnItemUIMouseClicked += OnItemUIMouseClicked;
                        m_inventoryElementList.Add(itemUI);
                    }
                    else
                    {
                        itemUI.OnItemUIMouseClicked -= OnItemUIMouseClicked;
                    }
                }
            }

            // Only unbinding empties the registry; binding appends, which is why a rebind unbinds
            // first.
            if (!bind)
            {
                m_inventoryElementList.Clear();
            }
        }

        private void OnItemUIMouseClicked(InventoryItemUI inventoryItem,
                                          PointerEventData.InputButton mouseButtonIndex)
        {
            // Clicks on empty or invalid stacks are dropped, so OnItemClicked listeners receive
            // real items only.
            if (inventoryItem.Data.IsEmptyOrInvalid())
            {
                return;
            }

            OnItemClicked?.Invoke(inventoryItem.Data, mouseButtonIndex);
        }
    }
}
