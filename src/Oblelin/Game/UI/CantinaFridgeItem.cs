/*
 * Widget for one cantina fridge item: the held quantity against a preferred amount, plus custom UI
 * states for "requested", "sufficient" and "show add". OnDataSet stores the data fields, moves the
 * completion callback from the old production provider to the new one, and binds the tooltip.
 * Refreshes come from that provider callback and from the global production-queue-complete event.
 * Each refresh recomputes the states from the stored fields.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct CantinaFridgeData
    {
        public ItemQuantity ItemQuantity;
        public int PreferenceCount;
        public ProductionDataProvider DataProvider;
        public ProductionConfig ProductionConfig;

        public CantinaFridgeData(ItemQuantity itemQuantity, int preferenceCount, ProductionDataProvider dataProvider, ProductionConfig productionConfig)
        {
            ItemQuantity = itemQuantity;
            PreferenceCount = preferenceCount;
            DataProvider = dataProvider;
            ProductionConfig = productionConfig;
        }
    }

    public class CantinaFridgeItem : DataWidget<CantinaFridgeData>, IUICustomEventProvider
    {
        /// <summary>
        /// Each state is a single high bit (2^24, 2^25, 2^26). It is cast to UIEventMask when
        /// dispatched.
        /// </summary>
        private enum AdditionalUIState
        {
            IsRequested = 16777216,
            IsSufficient = 33554432,
            ShowAdd = 67108864
        }

        /// <summary>
        /// The enum type is cached once and returned through AdditionalEvents for the
        /// event-provider interface.
        /// </summary>
        private static readonly System.Type _additionalEvents = typeof(AdditionalUIState);
        public System.Type AdditionalEvents => _additionalEvents;

        private void OnEnable()
        {
            m_itemQuantity = ItemQuantity.Empty;

            Oblelin.Engine.Events.EventBus.AddListener<ItemQuantity>(Game.Production.ProductionEvents.PRODUCTION_QUEUE_COMPLETE, OnPreferenceAdded);
        }

        private void OnDisable()
        {
            // Unbinds from the provider bound in OnDataSet, if data was set before disable.
            UnBindRefreshEvents();
            Oblelin.Engine.Events.EventBus.RemoveListener<ItemQuantity>(Game.Production.ProductionEvents.PRODUCTION_QUEUE_COMPLETE, OnPreferenceAdded);
        }

        protected override void OnDataSet(CantinaFridgeData data)
        {
            m_itemQuantity = Data.ItemQuantity;
            m_preferenceCount = Data.PreferenceCount;
            // The unbind has to run while the field still holds the previous provider. After the
            // assignment it would target the new one and leave the old subscription in place.
            UnBindRefreshEvents();
            m_productionDataProvider = Data.DataProvider;

            // Every data set unbinds the previous provider first, then binds the current one.
            BindRefreshEvents();

            m_productionConfig = Data.ProductionConfig;
            if (m_cantinaTooltip != null)
            {
                // The lambda reads the Data property when the binder runs, so the tooltip gets
                // whatever data is current at that time.
                m_cantinaTooltip.SetBinder((go) => go.ISetup(Data));
            }

            RefreshItemInfo();
        }

        protected override void OnDataRelease(CantinaFridgeData data) { }

        /// <summary>
        /// The optional queueId lets this method act as the provider's OnProductionCompleted
        /// handler. The refresh reads only the stored fields.
        /// </summary>
        private void RefreshItemInfo(int queueId = 0)
        {
            m_itemViewDispatcher.Setup(m_itemQuantity);
            m_currentAmount.Set(m_itemQuantity.Quantity);
            // A negative preference count is shown as 0.
            m_requiredAmount.Set(System.Math.Max(m_preferenceCount, 0));

            // Sufficiency compares the raw count. A preference of 0 or less is always sufficient;
            // a preference of 3 with 2 held is not.
            var isSufficient = m_preferenceCount <= m_itemQuantity.Quantity;

            // IsRequested is on only when the preference is positive.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsRequested, m_preferenceCount > 0);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsSufficient, isSufficient);
        }

        private void BindRefreshEvents()
        {
            m_productionDataProvider.OnProductionCompleted += RefreshItemInfo;
        }

        private void UnBindRefreshEvents()
        {
            // Covers a disable or a first data set when no provider has been stored yet.
            if (m_productionDataProvider == null)
            {
                return;
            }
            m_productionDataProvider.OnProductionCompleted -= RefreshItemInfo;
        }

        private void OnPreferenceAdded(ItemQuantity itemQuantity)
        {
            RefreshItemInfo();
            // ShowAdd is cleared, then set again only if a preference exists and the completed
            // item's config matches this widget's. A matching completion therefore switches the
            // state off and back on.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.ShowAdd, false);

            if (m_preferenceCount > 0 && itemQuantity.Config == m_itemQuantity.Config)
            {
                m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.ShowAdd, true);
            }
        }

        [SerializeField]
        ItemViewDispatcher m_itemViewDispatcher;

        [SerializeField]
        TextTarget m_currentAmount;

        [SerializeField]
        TextTarget m_requiredAmount;

        [SerializeField]
        TooltipElement m_cantinaTooltip;

        private ItemQuantity m_itemQuantity;
        private int m_preferenceCount;
        private ProductionDataProvider m_productionDataProvider;
        private ProductionConfig m_productionConfig;
    }
}
