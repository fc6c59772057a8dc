/*
 * Keeps an overview notification up while some merchant lacks a market slot. Awake builds one
 * entry pack keyed by a private context object, and a query for merchants tagged as needing a slot
 * that also have a Unity instance. The update event shows the notice directly. The slot-available
 * event re-runs the query, shows the notice if any matched merchant lacks
 * HasMarketPlaceSlotComponent, and hides it otherwise. RefreshInfo does nothing.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Localization;
using Oblelin.Game.UI.BaseCamp;
using Oblelin.Game.Visitor;
using Game.CrewExpedition;
using UnityEngine;

namespace Game.UI.Notification.OverviewNotification
{
    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    public class NoMarketPlaceForMerchantInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        private OverviewNotificationEntryPack m_entryPack;

        private readonly object m_context = new object();
        private HashSet<object> m_emptySet = new HashSet<object>();

        private EntityQueryDesc m_merchantQuery;


        private void Awake()
        {
            var entry = new OverviewNotificationEntry(InfoLevel, m_locPack);
            m_entryPack = new OverviewNotificationEntryPack(entry, m_context);
            m_contextSet.Add(m_context);

            m_merchantQuery = new EntityQueryDesc
                              {
                                  All = new[]
                                        {
                                            ComponentType.ReadOnly<MerchantTagComponent>(),
                                            ComponentType.ReadOnly<UnityInstanceComponent>(),
                                            ComponentType.ReadOnly<MerchantNeedSlotTagComponent>()
                                        }
                              };
        }
        
        public override void RefreshInfo()
        {
          
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener(MerchantEvents.UPDATE_MERCHANT_MARKET_SLOT_NOTIFICATION, StartNotify);
            EventBus.AddListener(MerchantEvents.ON_MARKET_SLOT_AVAILABLE, OnMarketSlotAvailable);
        }

        private void OnMarketSlotAvailable()
        {
            var res = ECS.EntityManager
                         .CreateEntityQuery(m_merchantQuery)
                         .ToEntityArray(Unity.Collections.Allocator.TempJob);

            // Starts true, so a query with no matches hides the notice.
            bool allMerchantsHaveSlot = true;

            // For example, with three matches where the second lacks a slot, the loop stops at the
            // second, the flag turns false and StartNotify runs.
            foreach (var entity in res)
            {
                if (!ECS.EntityManager.HasComponent<HasMarketPlaceSlotComponent>(entity))
                {
                    ECS.EntityManager.AddComponent<MerchantNeedSlotTagComponent>(entity);
                    allMerchantsHaveSlot = false;
                    // One merchant without a slot is enough to show the notice, so the rest are
                    // not checked.
                    break;
                }
            }

            // When every matched merchant has a slot, the notice is hidden.
            if (allMerchantsHaveSlot)       StopNotify();
            else
                StartNotify();

            // The TempJob array must be disposed, and this runs after either branch.
            res.Dispose();
        }

        private void OnDisable()
        {
            // Mirrors OnEnable, so a disabled provider stops reacting to both events.
            EventBus.RemoveListener(MerchantEvents.UPDATE_MERCHANT_MARKET_SLOT_NOTIFICATION, StartNotify);
            EventBus.RemoveListener(MerchantEvents.ON_MARKET_SLOT_AVAILABLE, OnMarketSlotAvailable);
        }


        private void StartNotify()
        {
            m_currentValidPack.Clear();
            m_currentValidPack.Add(m_entryPack);
            AddList(m_currentValidPack);
        }

        private void StopNotify()
        {
            var set = new HashSet<object>();
            set.Add(m_entryPack.Context);
            RemoveSet(set);
        }
    }
}
