/*
 * One row of the landing pad ship list: an empty slot, a visitor ship showing portraits, or a
 * merchant ship showing merchant info. Setup stores the data pack and switches on its concrete
 * type to fill one group and hide the other, while SetEmptyInstant hides both. Visual states go
 * out as custom UI event flags through m_dispatcher, and AdditionalEvents names the enum that
 * holds them. A right click raises OnShipRemoveClicked with the row itself, so the owning list
 * decides what to do.
 */
using System;
using Oblelin.Engine.UI;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadLandShipListElement : UIWidget, IUICustomEventProvider
    {
        /// <summary>
        /// Each value is a separate bit, cast to UIEventMask when dispatched, so every state can be
        /// turned on or off on its own.
        /// </summary>
        public enum LandingPadLandShipListElementState : int
        {
            ShipLanded      = 1 << 19,
            Empty           = 1 << 20,
            IsMerchantShip  = 1 << 21,
        }

        /// <summary>
        /// Static and shared by all rows; AdditionalEvents returns this type.
        /// </summary>
        private static readonly Type _additionalUIStateType = typeof(LandingPadLandShipListElementState);
        public Type AdditionalEvents { get { return _additionalUIStateType; } }
        public IShipDataPack ShipData { get; private set; }
        public bool IsEmptySloty { get; private set; }

        public event Action<LandingPadLandShipListElement> OnShipRemoveClicked;

        [SerializeField] private LocalizationParamsManager m_shipLeaveTextParams;

        [Header("normal visitor ship group")]
        [SerializeField] private UIWidget m_normalVisitorGroup;
        [SerializeField] private ListView m_visitorListView;
        [SerializeField] private TempVisitorPortraitItem m_visitorPortraitPrefab;

        [Header("merchantship group")]
        [SerializeField] private UIWidget m_merchantGroup;
        [SerializeField] private ListView m_merchantInfoListView;
        [SerializeField] private LandingPadMerchantSimpleInfoUI m_merchantInfoPrefab;

        [SerializeField] private OblelinRightClickButton m_rightClickButton;

        public void SetShipLanded(bool landed)
        {
            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.ShipLanded, landed);
        }

        public void SetEmptyInstant()
        {
            IsEmptySloty = true;
            m_merchantGroup.HideInstant();
            m_normalVisitorGroup.HideInstant();
            // An empty slot is also marked as not landed, with both changes applied instantly.
            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.ShipLanded, false, instant: true);
            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.Empty, true, instant: true);
        }

        public void Setup(IShipDataPack shipDataPack)
        {
            ShipData = shipDataPack;
            IsEmptySloty = false;
            // Only the Empty flag is cleared here; ShipLanded keeps its value until a caller sets
            // it through SetShipLanded.
            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.Empty, false, instant: true);

            // A pack of any other IShipDataPack type matches neither case, so group visibility and
            // the IsMerchantShip flag keep their earlier values.
            switch (ShipData)
            {
                case VisitorShipDataPack visitorShipData:
                    SetupVisitorShipData(visitorShipData);
                    break;

                case MerchantShipDataPack merchantShipData:
                    SetupMerchantShipData(merchantShipData);
                    break;
            }
        }

        public void SetupVisitorShipData(VisitorShipDataPack visitorShipData)
        {
            m_merchantGroup.HideInstant();
            // The stay length is written as a string into the localization parameter "VALUE" of
            // the leave text.
            m_shipLeaveTextParams.SetParameterValue("VALUE", visitorShipData.StayDays.ToString());
            m_normalVisitorGroup.ShowInstant();
            var visitorDataList = visitorShipData.Visitors;
            // The list is cleared and rebuilt on every call, with one portrait per visitor in list
            // order.
            m_visitorListView.Clear();
            for (int i = 0; i < visitorDataList.Count; i++)
            {
                m_visitorListView.Add(m_visitorPortraitPrefab).Setup(visitorDataList[i]);
            }

            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.IsMerchantShip, false, instant: true);
        }

        public void SetupMerchantShipData(MerchantShipDataPack merchantShipData)
        {
            m_normalVisitorGroup.HideInstant();
            m_shipLeaveTextParams.SetParameterValue("VALUE", merchantShipData.StayDays.ToString());
            m_merchantGroup.ShowInstant();
            var merchantDataList = merchantShipData.Merchants;
            m_merchantInfoListView.Clear();
            for (int i = 0; i < merchantDataList.Count; i++)
            {
                m_merchantInfoListView.Add(m_merchantInfoPrefab).Setup(merchantDataList[i]);
            }

            m_dispatcher.Dispatch((UIEventMask)LandingPadLandShipListElementState.IsMerchantShip, true, instant: true);
        }

        private void OnEnable()
        {
            m_rightClickButton.OnClick.AddListener(OnElementRightClicked);
        }

        private void OnDisable()
        {
            m_rightClickButton.OnClick.RemoveListener(OnElementRightClicked);
        }

        private void OnElementRightClicked()
        {
            // With no subscriber the click does nothing.
            OnShipRemoveClicked?.Invoke(this);
        }
    }
}
