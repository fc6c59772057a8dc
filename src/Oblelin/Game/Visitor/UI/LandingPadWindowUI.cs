/*
 * Runs the landing-pad dialog where the player picks waiting ships to land. On show it loads
 * waiting and landed visitor and merchant ships from LandingPadManager into four lists. It hands
 * them, with a shared selection list, to the two list views and wires view events and checker
 * callbacks; on hide it unwires them. Picks are capped by the number of empty pads. Accepting
 * sends the selected ship entities to TryAcceptShips and reloads every list from the manager.
 */
using Oblelin.Engine.UI;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine.UI;
using Oblelin.Game.Visitor;
using UnityEngine;
using System;
using Oblelin.Game.UI;
using I2.Loc;
using Oblelin.Engine.GeneralECS.Common;
using System.Linq;
using UnityEngine.Assertions;
using Unity.Mathematics;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadWindowUI : UIModalWindow
    {
        [SerializeField]
        private OblelinButton m_closeButton;
        [SerializeField]
        private BuildingBasicInfoUI m_buildingInfo;
        [SerializeField]
        private LandingPadShipListView m_shipListView;
        [SerializeField]
        private LandingPadLandShipListView m_landShipInfoListView;

        /// <summary>
        /// Ships picked for landing, in pick order; the same list instance is passed to both views.
        /// </summary>
        private List<IShipDataPack> m_selecteLandShipList = new List<IShipDataPack>();
        private List<VisitorShipDataPack> m_landedVistiorShipList = new List<VisitorShipDataPack>();
        private List<MerchantShipDataPack> m_landedMerchantShipList = new List<MerchantShipDataPack>();
        private List<MerchantShipDataPack> m_pendingMerchantShipList = new List<MerchantShipDataPack>();
        private List<VisitorShipDataPack> m_pendingVistiorShipList = new List<VisitorShipDataPack>();
        public void Setup(Entity buildingEntity)
        {
            // Only the building info panel uses the entity; the ship lists are loaded when the
            // window shows.
            this.m_buildingInfo.Setup(buildingEntity);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // 第一次生成时要先分好Pending和Landed的船（不加论船数）
            FirstRefresh();
            // Every listener and checker added here is removed or nulled in OnHideBegin, so
            // reopening the window does not register handlers twice.
            m_closeButton.OnClick.AddListener(RemoveWinodw);
            m_landShipInfoListView.OnAcceptButtonShipButtonClicked += OnSelectLandShipAccept;
            m_shipListView.SetShipSelectedChecker(IsShipSelected);
            m_shipListView.SetShipListFullChecker(IsShipSelectListFull);
            m_shipListView.OnSelectedShipAdded += OnSelectedShipAdded;
            m_landShipInfoListView.SetShipLandedChecker(IsShipLanded);
            m_landShipInfoListView.OnSelectLandShipRemoved += OnSelectLandShipRemoved;
            m_landShipInfoListView.OnClearWannaLandShipButtonClicked += OnSelectLandShipCleared;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
            m_landShipInfoListView.OnAcceptButtonShipButtonClicked -= OnSelectLandShipAccept;
            m_shipListView.OnSelectedShipAdded -= OnSelectedShipAdded;
            // Checkers are set to null so the views hold no callbacks into this window while it is
            // hidden.
            m_shipListView.SetShipListFullChecker(null);
            m_shipListView.SetShipSelectedChecker(null);
            m_landShipInfoListView.OnSelectLandShipRemoved -= OnSelectLandShipRemoved;
            m_landShipInfoListView.OnClearWannaLandShipButtonClicked -= OnSelectLandShipCleared;
            m_landShipInfoListView.SetShipLandedChecker(null);
        }

        private void FirstRefresh()
        {
            // The selection starts empty on every show. Each list is cleared before being refilled
            // so no entry appears twice.
            m_selecteLandShipList.Clear();
            m_pendingMerchantShipList.Clear();
            m_pendingVistiorShipList.Clear();
            m_landedVistiorShipList.Clear();
            m_landedMerchantShipList.Clear();
            m_pendingVistiorShipList.AddRange(LandingPadManager.Instance.GetNonLandedVisitorShips());
            m_pendingMerchantShipList.AddRange(LandingPadManager.Instance.GetNonLandedMerchantShips());
            m_landedVistiorShipList.AddRange(LandingPadManager.Instance.GetLandedVisitorShips());
            m_landedMerchantShipList.AddRange(LandingPadManager.Instance.GetLandedMerchantShips());

            // The views receive these list instances. Later refreshes clear and refill the same
            // instances rather than making new ones, then ask the views to redraw.
            m_shipListView.Setup(m_pendingVistiorShipList, m_pendingMerchantShipList, m_selecteLandShipList);
            m_landShipInfoListView.SetupTotalLandingPadCount(LandingPadManager.Instance.TotalLnadingPadNum);
            m_landShipInfoListView.Setup(m_landedVistiorShipList, m_landedMerchantShipList, m_selecteLandShipList);
        }

        private void OnSelectLandShipAccept()
        {
            // Copies ShipEntity from each selected pack in order. The loop index is the number
            // added so far, so with 3 selected it reads indices 0, 1 and 2.
            List<Entity> selectedShipEntity = new List<Entity>(m_selecteLandShipList.Count);
            while (selectedShipEntity.Count < m_selecteLandShipList.Count)
            {
                selectedShipEntity.Add(m_selecteLandShipList[selectedShipEntity.Count].ShipEntity);
            }
            // On success the selection is emptied and every list is reloaded from the manager,
            // whose landed and waiting sets may have changed. On failure the selection stays as it
            // was.
            if (LandingPadManager.Instance.TryAcceptShips(selectedShipEntity))
            {
                m_landedVistiorShipList.Clear();
                m_landedMerchantShipList.Clear();
                m_selecteLandShipList.Clear();
                m_pendingVistiorShipList.Clear();
                m_pendingMerchantShipList.Clear();
                m_landedVistiorShipList.AddRange(LandingPadManager.Instance.GetLandedVisitorShips());
                m_landedMerchantShipList.AddRange(LandingPadManager.Instance.GetLandedMerchantShips());
                m_pendingVistiorShipList.AddRange(LandingPadManager.Instance.GetNonLandedVisitorShips());
                m_pendingMerchantShipList.AddRange(LandingPadManager.Instance.GetNonLandedMerchantShips());
                m_shipListView.ForceRefresh();
                m_landShipInfoListView.SetupTotalLandingPadCount(LandingPadManager.Instance.TotalLnadingPadNum);
                m_landShipInfoListView.UpdateSelectLandShip();
                m_landShipInfoListView.UpdateLandedShip();
            }
            else
            {
                Debug.LogError("try accept ship fail");
            }
        }

        private void OnSelectedShipAdded(IShipDataPack addedShip)
        {
            // Ignores the pick when the selection count already equals the empty pad count or the
            // ship is already selected. For example, with 2 empty pads and 2 picks, a third pick
            // is dropped and no view is told.
            if (LandingPadManager.Instance.EmptyLandingPadNum == m_selecteLandShipList.Count ||
            IsShipSelected(addedShip))
            {
                return;
            }
            m_selecteLandShipList.Add(addedShip);
            m_shipListView.AddSelectLandShip(addedShip);
            m_landShipInfoListView.AddSelectShip(addedShip);
        }

        private void OnSelectLandShipRemoved(IShipDataPack removedShip)
        {
            // Removal is matched by ShipEntity rather than by pack reference. The views are told
            // to remove the ship even when it was not in the selection.
            if (IsShipSelected(removedShip))
            {
                var targetIndex = m_selecteLandShipList.FindIndex((existShip) =>
                {
                    return existShip.ShipEntity == removedShip.ShipEntity;
                });
                m_selecteLandShipList.RemoveAt(targetIndex);
            }
            m_shipListView.RemoveSelectLandShip(removedShip);
            m_landShipInfoListView.RemoveSelectShip(removedShip);
        }

        private bool IsShipSelected(IShipDataPack ship)
        {
            // An empty selection returns false without searching. Ships count as the same when
            // their ShipEntity matches; FindIndex gives -1 when none does.
            if (m_selecteLandShipList.Count == 0)
            {
                return false;
            }
            try
            {
                var findResult = m_selecteLandShipList.FindIndex((existShip) =>
                {
                    return existShip.ShipEntity == ship.ShipEntity;
                });
                return findResult > -1 && findResult < m_selecteLandShipList.Count;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        private bool IsShipLanded(IShipDataPack ship)
        {
            // A ship counts as landed when its ShipEntity appears in either landed list; when both
            // lists are empty the answer is false at once.
            if (m_landedVistiorShipList.Count == 0 && m_landedMerchantShipList.Count == 0)
            {
                return false;
            }
            try
            {
                return m_landedVistiorShipList.FindIndex((existShip) =>
                {
                    return existShip.ShipEntity == ship.ShipEntity;
                }) > -1 || m_landedMerchantShipList.FindIndex((existShip) =>
                {
                    return existShip.ShipEntity == ship.ShipEntity;
                }) > -1;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        private bool IsShipSelectListFull()
        {
            // Uses <= so the selection counts as full at or beyond the empty pad count. For
            // example, 0 empty pads makes it full even with nothing picked.
            return LandingPadManager.Instance.EmptyLandingPadNum <= m_selecteLandShipList.Count;
        }

        private void OnSelectLandShipCleared()
        {
            // Drops every pick and reloads all lists from the manager without landing anything,
            // then redraws both views.
            m_selecteLandShipList.Clear();
            m_landedVistiorShipList.Clear();
            m_landedMerchantShipList.Clear();
            m_pendingVistiorShipList.Clear();
            m_pendingMerchantShipList.Clear();
            m_pendingVistiorShipList.AddRange(LandingPadManager.Instance.GetNonLandedVisitorShips());
            m_pendingMerchantShipList.AddRange(LandingPadManager.Instance.GetNonLandedMerchantShips());
            m_landedVistiorShipList.AddRange(LandingPadManager.Instance.GetLandedVisitorShips());
            m_landedMerchantShipList.AddRange(LandingPadManager.Instance.GetLandedMerchantShips());
            m_shipListView.ForceRefresh();
            m_landShipInfoListView.SetupTotalLandingPadCount(LandingPadManager.Instance.TotalLnadingPadNum);
            m_landShipInfoListView.UpdateSelectLandShip();
            m_landShipInfoListView.UpdateLandedShip();
        }
    }
}
