/*
 * Shows one landing-pad ship as a list row. Setup picks the merchant or visitor path by the pack's
 * runtime type, adds one portrait per merchant or visitor, writes the stay length into a localized
 * text parameter and dispatches the IsMerchantShip state. SetShipSelected and SetListFull only
 * dispatch custom state bits. A button click is forwarded as OnShipElementClicked with this
 * element, but only while the component is enabled.
 */
using System;
using UnityEngine;
using Oblelin.Engine.UI;
using I2.Loc;
using Oblelin.Game.Visitor.UI;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadShipListElement : UIWidget, IUICustomEventProvider
    {
        private static readonly Type _additionalUIStateType = typeof(LandingPadShipElementUIState);
        public Type AdditionalEvents { get { return _additionalUIStateType; } }

        /// <summary>
        /// Holds the last pack passed to any Setup method; the list view compares its ShipEntity to
        /// find this row.
        /// </summary>
        public IShipDataPack ShipData { get; private set; }

        
        [SerializeField]
        [Header("visitor info")]
        private LocalizationParamsManager m_shipStayDayTextParams = null;

        [SerializeField]
        private ListView m_visitorList = null;

        [SerializeField]
        private TempVisitorPortraitItem m_visitorPortraitPrefab = null;
        
        [SerializeField]
        private OblelinButton m_button = null;
        
        public event Action<LandingPadShipListElement> OnShipElementClicked = null;
    
        public void SetShipSelected(bool selected)
        {
            m_dispatcher.Dispatch((UIEventMask)LandingPadShipElementUIState.ShipSelected, selected, false, default);
        }

        public void SetListFull(bool isFull)
        {
            m_dispatcher.Dispatch((UIEventMask)LandingPadShipElementUIState.AcceptListFull, isFull, false, default);
        }
        
        public void Setup(IShipDataPack shipPack)
        {
            ShipData = shipPack;
            
            // Merchant packs return early because SetupMerchantShipData dispatches IsMerchantShip
            // true itself; visitor packs and packs of any other type fall through to the false
            // dispatch below.
            switch (ShipData)
            {
                case MerchantShipDataPack merchantShip:
                    SetupMerchantShipData(merchantShip);
                    return;
                case VisitorShipDataPack visitorShip:
                    SetupVisitorShipData(visitorShip);
                    break;
            }

            m_dispatcher.Dispatch((UIEventMask)LandingPadShipElementUIState.IsMerchantShip, false, true, default);
        }

        public void SetupVisitorShipData(VisitorShipDataPack visitorShip)
        {
            ShipData = visitorShip;

            // Rows are rebuilt from scratch, so calling Setup again on a reused element does not
            // keep portraits from an earlier ship.
            m_visitorList.RemoveAll(false);

            for (int i = 0, length = visitorShip.Visitors.Count; i < length; i++)
            {
                m_visitorList.Add(m_visitorPortraitPrefab).Setup(visitorShip.Visitors[i]);
            }

            // The localized text reads its VALUE parameter; StayDays is passed in its plain
            // ToString form, e.g. 3 becomes "3".
            m_shipStayDayTextParams.SetParameterValue("VALUE", visitorShip.StayDays.ToString());
            m_dispatcher.Dispatch((UIEventMask)LandingPadShipElementUIState.IsMerchantShip, false, true, default);
        }

        public void SetupMerchantShipData(MerchantShipDataPack merchantShip)
        {
            ShipData = merchantShip;
            m_visitorList.RemoveAll(false);

            for (int i = 0, length = merchantShip.Merchants.Count; i < length; i++)
            {
                m_visitorList.Add(m_visitorPortraitPrefab).Setup(merchantShip.Merchants[i]);
            }

            m_shipStayDayTextParams.SetParameterValue("VALUE", merchantShip.StayDays.ToString());
            m_dispatcher.Dispatch((UIEventMask)LandingPadShipElementUIState.IsMerchantShip, true, true, default);
        }
    
        [Serializable]
        public enum LandingPadShipElementUIState
        {
            /// <summary>
            /// Each member is a distinct single bit (1 &lt;&lt; 19 is 524288), so the three states
            /// never overlap when cast to UIEventMask.
            /// </summary>
            ShipSelected = 1 << 19,
            AcceptListFull = 1 << 20,
            IsMerchantShip = 1 << 21,
        }

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps one listener while
            // active, even if the object is toggled several times.
            m_button.OnClick.AddListener(NotifyShipElementClicked);
        }

        private void OnDisable()
        {
            m_button.OnClick.RemoveListener(NotifyShipElementClicked);
        }

        private void NotifyShipElementClicked()
        {
            OnShipElementClicked?.Invoke(this);
        }
    }
}
