/*
 * Keeps two list views of landing-pad ships in step with caller-supplied data. The selected view
 * is built from m_selectedShipList. The pending view is built from the visitor and merchant
 * pending lists, minus ships the selection checker reports as selected. ForceRefresh rebuilds both
 * views from scratch, while AddSelectLandShip and RemoveSelectLandShip move a single row between
 * them and refresh the full flags on pending rows. Selection state is not stored here: it is read
 * through two caller-provided delegates, and every row click goes out through OnSelectedShipAdded
 * for the caller to act on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;
using Oblelin.Game.Visitor.UI;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadShipListView : UIWidget
    {
        public event Action<IShipDataPack> OnSelectedShipAdded = null;

        /// <summary>
        /// These start as empty collections so ForceRefresh can run before Setup and simply produce
        /// two empty views.
        /// </summary>
        private IReadOnlyList<VisitorShipDataPack> m_pendingVisitorShipList = new VisitorShipDataPack[] { };
        private IReadOnlyList<MerchantShipDataPack> m_pendingMerchantShipList = new MerchantShipDataPack[] { };
        private IReadOnlyList<IShipDataPack> m_selectedShipList = new List<IShipDataPack>();

        [SerializeField]
        [Header("temp ship type toggle")]
        private OblelinToggle m_allShipTypeToggle;
        [SerializeField]
        private OblelinToggle m_visitorShipTypeToggle = null;

        [SerializeField]
        private OblelinToggle m_merchantShipTypeToggle = null;

        [SerializeField]
        private OblelinToggleGroup m_shipTypeToggleGroup = null;

        [SerializeField]
        [Header("ship listview")]
        private ListView m_selectedShipListView;

        [SerializeField]
        private ListView m_pendingShipListView = null;

        [SerializeField]
        private LandingPadShipListElement m_listElementPrefab = null;
        

        [SerializeField]
        private IntegerTextTarget m_receptionShipCountText = null;


        /// <summary>
        /// Both checkers are optional; while null, IsShipSelected and IsShipSelectListFull return
        /// false, so no pending ship is hidden and no row is marked full.
        /// </summary>
        private Func<IShipDataPack, bool> m_shipSelectedChecker = null;
        private Func<bool> m_isShipSelectListFull = null;
    
        public void SetShipListFullChecker(Func<bool> checker)
        {
            m_isShipSelectListFull = checker;
        }

        public void SetShipSelectedChecker(Func<IShipDataPack, bool> checker)
        {
            m_shipSelectedChecker = checker;
        }

        /// <summary>
        /// Replaces the selected list and rebuilds both views, since a newly selected ship must
        /// also leave the pending view.
        /// </summary>
        public void UpdateSelecteLandShip(IReadOnlyList<IShipDataPack> selectedShip)
        {
            m_selectedShipList = selectedShip;
            ForceRefresh();
        }

        public void Setup(IReadOnlyList<VisitorShipDataPack> visitorShipsList,
            IReadOnlyList<MerchantShipDataPack> merchantShipsList,
            IReadOnlyList<IShipDataPack> selectedShip)
        {
            m_selectedShipList = selectedShip;
            m_pendingVisitorShipList = visitorShipsList;
            m_pendingMerchantShipList = merchantShipsList;
            // Selecting the all-types toggle may raise OnSelectedToggleChanged, but that handler
            // is only attached between OnShowBegin and OnHideBegin, so ForceRefresh is also called
            // directly here.
            m_allShipTypeToggle.SetValueWithNotify(true);
            ForceRefresh();
        }

        public void AddSelectLandShip(IShipDataPack addedShip)
        {
            // Walks every pending row. The row whose ShipEntity equals addedShip's is detached
            // from the click handler and remembered, and every other row gets its full flag
            // refreshed. Example: pending rows A, B, C with B matching gives found_i = 1, updates
            // A and C, then RemoveAt(1). The checker is queried at this moment, so the flag
            // reflects whatever selection the caller recorded before calling.
            int found_i = 0;
            for(int i =0; i < m_pendingShipListView.Count; i++)
            {
                if(m_pendingShipListView[i] is LandingPadShipListElement element)
                {
                    if(element.ShipData.ShipEntity == addedShip.ShipEntity)
                    {
                        element.OnShipElementClicked -= OnShipElementClicked;
                        found_i=i;
                    }
                    else
                    {
                        element.SetListFull(IsShipSelectListFull());
                    }
                }
            }

            
            m_pendingShipListView.RemoveAt(found_i);
            // The moved ship gets a fresh row appended to the end of the selected view, marked
            // selected and wired to the same click handler.
            var selectedElement = m_selectedShipListView.Add(m_listElementPrefab);
            selectedElement.Setup(addedShip);
            selectedElement.SetShipSelected(true);
            selectedElement.OnShipElementClicked += OnShipElementClicked;
            m_receptionShipCountText.Set(m_pendingVisitorShipList.Count, AnimationFactory.None);
        }

        public void RemoveSelectLandShip(IShipDataPack removedShip)
        {
            // Only the first selected row with a matching ShipEntity is removed; the break stops
            // the loop before indices shift.
            for(int i =0; i < m_selectedShipListView.Count; i++)
            {
                if(m_selectedShipListView[i] is LandingPadShipListElement element &&
                element.ShipData.ShipEntity == removedShip.ShipEntity)
                {
                    element.OnShipElementClicked -= OnShipElementClicked;
                    m_selectedShipListView.RemoveAt(i);
                    break;
                }
            }
            // The ship is appended at the end of the pending view, not at its earlier position; a
            // later ForceRefresh restores the pending-list order.
            var pendingElement = m_pendingShipListView.Add(m_listElementPrefab);
            pendingElement.Setup(removedShip);
            pendingElement.SetShipSelected(false);
            pendingElement.OnShipElementClicked += OnShipElementClicked;

            // All pending rows, including the one just added, are re-flagged because removing a
            // selection can free a slot.
            for(int i =0; i < m_pendingShipListView.Count; i++)
            {
                if(m_pendingShipListView[i] is LandingPadShipListElement element)
                {
                    element.SetListFull(IsShipSelectListFull());
                }
            }
            m_receptionShipCountText.Set(m_pendingVisitorShipList.Count, AnimationFactory.None);
        }

        public void ForceRefresh()
        {
            var displayVisitorShip = m_allShipTypeToggle == m_shipTypeToggleGroup.Selected ||
            m_visitorShipTypeToggle == m_shipTypeToggleGroup.Selected;
            var displayMerchantShip = m_allShipTypeToggle == m_shipTypeToggleGroup.Selected ||
            m_merchantShipTypeToggle == m_shipTypeToggleGroup.Selected;
            // Evaluated once before the loops so every pending row built in this pass gets the
            // same full flag.
            var isFull = IsShipSelectListFull();
            
            displayVisitorShip = displayMerchantShip = true;

            // Handlers are detached before Clear so that no row which outlives the clear keeps
            // calling OnShipElementClicked.
            for(int i =0; i < m_selectedShipListView.Count; i++) //unsubscribe old selectedShipView
            {
                if(m_selectedShipListView[i] is LandingPadShipListElement element){
                    element.OnShipElementClicked -= OnShipElementClicked;
                }
            }

            for(int i =0; i < m_pendingShipListView.Count; i++) //unsubscribe old waitingShipView
            {
                if(m_pendingShipListView[i] is LandingPadShipListElement element){
                    element.OnShipElementClicked -= OnShipElementClicked;
                }
            }

            m_selectedShipListView.Clear();
            m_pendingShipListView.Clear();
            for (int i = 0, length = m_selectedShipList.Count; i < length; i++)
            {

                if(
                    (displayVisitorShip && m_selectedShipList[i] is VisitorShipDataPack) ||
                    (displayMerchantShip && m_selectedShipList[i] is MerchantShipDataPack)
                )
                { 
                    var listElement = m_selectedShipListView.Add(m_listElementPrefab);
                    listElement.OnShipElementClicked += OnShipElementClicked;
                    listElement.Setup(m_selectedShipList[i]);
                    listElement.SetShipSelected(true);
                    // Selected rows are never marked full; the flag only matters for rows that
                    // could still be added.
                    listElement.SetListFull(false);
                }
                    
            }
            m_receptionShipCountText.Set(m_pendingVisitorShipList.Count, AnimationFactory.None);

            for (int i = 0, length = m_pendingVisitorShipList.Count; i < length && displayVisitorShip; i++)
            {
                // Skipping ships the checker reports as selected keeps a ship out of both views at
                // once, as long as the checker agrees with m_selectedShipList.
                if (IsShipSelected(m_pendingVisitorShipList[i]))
                {
                    continue;
                }

                var listElement = m_pendingShipListView.Add(m_listElementPrefab);
                listElement.OnShipElementClicked += OnShipElementClicked;
                listElement.SetupVisitorShipData(m_pendingVisitorShipList[i]);
                listElement.SetShipSelected(false);
                listElement.SetListFull(isFull);
            }

            // Merchant rows follow all visitor rows in the pending view, in the order of the
            // merchant list.
            for (int i = 0, length = m_pendingMerchantShipList.Count; i < length && displayMerchantShip; i++)
            {
                if (IsShipSelected(m_pendingMerchantShipList[i]))
                {
                    continue;
                }

                var listElement = m_pendingShipListView.Add(m_listElementPrefab);
                listElement.OnShipElementClicked += OnShipElementClicked;
                listElement.SetupMerchantShipData(m_pendingMerchantShipList[i]);
                listElement.SetShipSelected(false);
                listElement.SetListFull(isFull);
            }
        }

        /// <summary>
        /// Rows from both views raise the same event with their pack. The view they came from is
        /// not passed on, so the subscriber must check the selection itself.
        /// </summary>
        private void OnShipElementClicked(LandingPadShipListElement shipListElement)
        {
            var shipDataPack = shipListElement.ShipData;
            OnSelectedShipAdded?.Invoke(shipDataPack);
        }

        private bool IsShipSelected(IShipDataPack ship)
        {
            if(m_shipSelectedChecker == null)
            {
                return false;
            }
            return m_shipSelectedChecker(ship);
        }

        private bool IsShipSelectListFull()
        {
            if(m_isShipSelectListFull == null)
            {
                return false;
            }
            return m_isShipSelectListFull();
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // Attached on show and detached on hide, so toggle changes rebuild the lists only
            // while this widget is shown.
            m_shipTypeToggleGroup.OnSelectedToggleChanged += OnSelectedShipTypeToggleChanged;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            m_shipTypeToggleGroup.OnSelectedToggleChanged -= OnSelectedShipTypeToggleChanged;
        }

        private void OnSelectedShipTypeToggleChanged(OblelinToggle nextSelectedToggle)
        {
            // A null toggle arrives when the group has no selection; the current rows are then
            // left unchanged.
            if (nextSelectedToggle == null){
                return;
            }
            ForceRefresh();
        }

    }
}
