/*
 * Shows the landing pads as three lists: ships already landed (visitors first, then merchants),
 * ships selected to land, and empty placeholder slots for the pads that remain. Setup stores the
 * three lists by reference and rebuilds the views, and UpdateLandedShip and UpdateSelectLandShip
 * resync after those lists change. AddSelectShip and RemoveSelectShip change only the selected
 * view, one empty slot, the count text and the buttons. A right click on a row becomes
 * OnSelectLandShipRemoved unless the row is empty or the checker reports the ship as landed.
 * SetupTotalLandingPadCount should come before Setup, because slot counts and button state read
 * the total.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadLandShipListView : UIWidget
    {
        [Header("ship list")]
        [SerializeField] private ListView m_selectLandShipListView;
        [SerializeField] private ListView m_landedShipListView;
        [SerializeField] private ListView m_emptySlotsListView;
        [SerializeField] private LandingPadLandShipListElement m_basecampShipElementPrefab;

        [Header("other")]
        [SerializeField] private OblelinButton m_clearButton;
        [SerializeField] private OblelinButton m_acceptButton;
        [SerializeField] private TextTarget m_accpetButtonShipCountText;
        [SerializeField] private IntegerTextTarget m_landedShipCountText;
        [SerializeField] private IntegerTextTarget m_landingPadCountText;

        public event Action OnClearWannaLandShipButtonClicked;
        public event Action<IShipDataPack> OnSelectLandShipRemoved;
        public event Action OnAcceptButtonShipButtonClicked;

        /// <summary>
        /// Starts as empty lists so that counts and button checks work before Setup is called.
        /// </summary>
        private IReadOnlyList<VisitorShipDataPack> m_landedVisitorShipList = new List<VisitorShipDataPack>();
        private IReadOnlyList<MerchantShipDataPack> m_landedMerchantShipList = new List<MerchantShipDataPack>();
        private IReadOnlyList<IShipDataPack> m_selectLandShipList = new List<IShipDataPack>();

        private int m_totalLandingPadCount;

        /// <summary>
        /// Optional; while it is null every ship counts as not landed.
        /// </summary>
        private Func<IShipDataPack, bool> m_shipLandedChecker;

        public void SetShipLandedChecker(Func<IShipDataPack, bool> shipLandedChecker)
        {
            m_shipLandedChecker = shipLandedChecker;
        }

        public void SetupTotalLandingPadCount(int count)
        {
            m_totalLandingPadCount = count;
            m_landingPadCountText.Set(m_totalLandingPadCount, AnimationFactory.None);
        }

        public void Setup(IReadOnlyList<VisitorShipDataPack> landedVisitorShipList, IReadOnlyList<MerchantShipDataPack> landedMerchantShipList, IReadOnlyList<IShipDataPack> selectLandShip)
        {
            m_landedVisitorShipList = landedVisitorShipList;
            m_landedMerchantShipList = landedMerchantShipList;
            m_selectLandShipList = selectLandShip;
            UpdateLandedShip();
            UpdateSelectLandShip();
        }

        public void UpdateLandedShip()
        {
            // The capacity is exact, and the order of adding (visitors, then merchants) is the
            // order of the rows.
            var currentLandedShipList = new List<IShipDataPack>(m_landedVisitorShipList.Count + m_landedMerchantShipList.Count);
            for (int i = 0; i < m_landedVisitorShipList.Count; i++)
            {
                currentLandedShipList.Add(m_landedVisitorShipList[i]);
            }

            for (int i = 0; i < m_landedMerchantShipList.Count; i++)
            {
                currentLandedShipList.Add(m_landedMerchantShipList[i]);
            }

            // Landed rows get ShipLanded true, while selected rows take the default false.
            RefreshShipListView(currentLandedShipList, m_landedShipListView, true);
            UpdateEmptySlots();
            UpdateShipCountText();
            // Accept is enabled only when a pad is free and at least one ship is selected.
            // Example: 4 pads, 2 visitor and 1 merchant landed, 1 selected gives 4 > 3 and 1 > 0,
            // so true; with 4 landed it is false. Clear mirrors accept.
            m_acceptButton.Interactable = m_totalLandingPadCount > m_landedMerchantShipList.Count + m_landedVisitorShipList.Count && m_selectLandShipList.Count > 0;
            m_clearButton.Interactable = m_acceptButton.Interactable;
        }

        public void UpdateSelectLandShip()
        {
            RefreshShipListView(m_selectLandShipList, m_selectLandShipListView);
            UpdateEmptySlots();
            UpdateShipCountText();
        }

        public void AddSelectShip(IShipDataPack shipDataPack)
        {
            // The button check below reads m_selectLandShipList.Count, so it counts the new ship
            // only if the owner has already added it to the list given to Setup.
            var element = m_selectLandShipListView.Add(m_basecampShipElementPrefab);
            element.Setup(shipDataPack);
            element.OnShipRemoveClicked += OnShipRemoveClicked;

            // Each added ship uses up one empty slot, taken from the end, if one exists.
            if (m_emptySlotsListView.Count > 0)
            {
                m_emptySlotsListView.RemoveAt(m_emptySlotsListView.Count - 1, instant: true);
            }
            UpdateShipCountText();
            m_acceptButton.Interactable = m_totalLandingPadCount > m_landedMerchantShipList.Count + m_landedVisitorShipList.Count && m_selectLandShipList.Count > 0;
            m_clearButton.Interactable = m_acceptButton.Interactable;
        }

        public void RemoveSelectShip(IShipDataPack shipDataPack)
        {
            // Rows match on ShipEntity rather than on the pack instance, and only the first match
            // is removed.
            for (int i = 0; i < m_selectLandShipListView.Count; i++)
            {
                if (m_selectLandShipListView[i] is LandingPadLandShipListElement shipElement && shipElement.ShipData.ShipEntity == shipDataPack.ShipEntity)
                {
                    shipElement.OnShipRemoveClicked -= OnShipRemoveClicked;
                    m_selectLandShipListView.RemoveAt(i, instant: true);
                    break;
                }
            }

            // One empty slot is added back whether or not a row matched.
            m_emptySlotsListView.Add(m_basecampShipElementPrefab).SetEmptyInstant();

            UpdateShipCountText();
            m_acceptButton.Interactable = m_totalLandingPadCount > m_landedMerchantShipList.Count + m_landedVisitorShipList.Count && m_selectLandShipList.Count > 0;
            m_clearButton.Interactable = m_acceptButton.Interactable;
        }

        /// <summary>
        /// Grows or shrinks the view to the data count by adding or removing rows at the end, then
        /// runs Setup on every row by index. Example: 3 rows and 1 pack removes rows 2 and 1, then
        /// sets up row 0 with the pack.
        /// </summary>
        private void RefreshShipListView(IReadOnlyList<IShipDataPack> shipDataList, ListView listView, bool setLanded = false)
        {
            while (shipDataList.Count > listView.Count)
            {
                // Each new row's remove click is subscribed here and unsubscribed when the row is
                // removed, so handlers never stack on a reused row.
                listView.Add(m_basecampShipElementPrefab, instant: false).OnShipRemoveClicked += OnShipRemoveClicked;
            }

            while (shipDataList.Count < listView.Count)
            {
                int index = listView.Count - 1;
                if (listView[index] is LandingPadLandShipListElement lastShipElement)
                {
                    lastShipElement.OnShipRemoveClicked -= OnShipRemoveClicked;
                }
                // Animated removal here, unlike the instant removal of empty slots.
                listView.RemoveAt(index, instant: false);
            }

            // Rows are reused, so Setup must rewrite every row's content and landed flag.
            for (int i =  0; i < listView.Count; i++)
            {
                if (listView[i] is LandingPadLandShipListElement shipElement)
                {
                    var shipPack = shipDataList[i];
                    shipElement.Setup(shipPack);
                    shipElement.SetShipLanded(setLanded);
                }
            }
        }

        private void UpdateEmptySlots()
        {
            // Free pads are the total minus landed ships minus selected ships; for example 6 − 2 −
            // 1 − 2 = 1 slot.
            int totalEmptySlots = m_totalLandingPadCount - m_landedMerchantShipList.Count - m_landedVisitorShipList.Count - m_selectLandShipList.Count;

            while (totalEmptySlots > m_emptySlotsListView.Count)
            {
                m_emptySlotsListView.Add(m_basecampShipElementPrefab, instant: false).SetEmptyInstant();
            }

            while (totalEmptySlots < m_emptySlotsListView.Count)
            {
                int index = m_emptySlotsListView.Count - 1;
                m_emptySlotsListView.RemoveAt(index, instant: true);
            }

            // Every remaining slot is marked empty again, including slots that already existed.
            for (int i =  0; i < m_emptySlotsListView.Count; i++)
            {
                if (m_emptySlotsListView[i] is LandingPadLandShipListElement shipElement)
                {
                    shipElement.SetEmptyInstant();
                }
            }
        }

        private void UpdateShipCountText()
        {
            int currentLandedShipCount = m_landedMerchantShipList.Count + m_landedVisitorShipList.Count;
            int currentSelectedShipCount = m_selectLandShipList.Count;

            m_landedShipCountText.Set(currentLandedShipCount, AnimationFactory.None);
            // Shows "(selected/free)": 2 selected with 6 pads and 1 landed gives "(2/5)".
            m_accpetButtonShipCountText.Set($"({currentSelectedShipCount}/{(m_totalLandingPadCount - currentLandedShipCount)})");
        }

        private void OnShipRemoveClicked(LandingPadLandShipListElement shipElement)
        {
            // Empty slots and landed ships, whose rows also subscribe to this handler, ignore
            // right clicks; only selected ships can be removed.
            if (shipElement.IsEmptySloty || IsShipLanded(shipElement.ShipData))
            {
                return;
            }

            OnSelectLandShipRemoved?.Invoke(shipElement.ShipData);
        }

        private bool IsShipLanded(IShipDataPack ship)
        {
            if (m_shipLandedChecker == null)
            {
                return false;
            }

            return m_shipLandedChecker.Invoke(ship);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // Listeners are added on show and removed on hide, so repeated shows do not register
            // the handlers twice.
            m_clearButton.OnClick.AddListener(NotifyClear);
            m_acceptButton.OnClick.AddListener(NotifyAcceptConfirm);
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            m_clearButton.OnClick.RemoveListener(NotifyClear);
            m_acceptButton.OnClick.RemoveListener(NotifyAcceptConfirm);
        }

        private void NotifyClear()
        {
            OnClearWannaLandShipButtonClicked?.Invoke();
        }

        private void NotifyAcceptConfirm()
        {
            OnAcceptButtonShipButtonClicked?.Invoke();
        }
    }
}
