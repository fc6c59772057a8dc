/*
 * Builds the list of open purchase orders from ECS entities when constructed, then refreshes their
 * state. GenerateFakeOrderData reads each entity with a PurchaseOrderComponent and keeps those
 * with a spaceship and no completion component, stopping at MaxPurchaseOrderCount. Each kept
 * entity is paired with the PurchaseOrderInfo at its PurchaseOrderID position. RefreshOrderData
 * then calls UpdateState on each kept order.
 */
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;
using System.Collections.Generic;

namespace Oblelin.Game.PurchaseOrder
{
    public class PurchaseOrderDataProvider
    {
        /// <summary>
        /// Read-only view of the same list, so callers see later changes to it.
        /// </summary>
        public IReadOnlyList<PurchaseOrderInstance> PurchaseOrderQueue => m_purchaseOrderQueue;

        private List<PurchaseOrderInstance> m_purchaseOrderQueue;

        public PurchaseOrderDataProvider()
        {

            m_purchaseOrderQueue = new List<PurchaseOrderInstance>();

            GenerateFakeOrderData();

            RefreshOrderData();
        }

        private void GenerateFakeOrderData()
        {
            var config = SingletonScriptableObject<GameConfiguration>.Instance.PurchaseOrderFacilityConfig;

            var purchaseOrdersInfos = config.PurchaseOrders;

            NativeArray<Entity> purchaseOrderEntities = ECS.CreateReadOnlyQuery<PurchaseOrderComponent>().ToEntityArray(Allocator.TempJob);

            m_purchaseOrderQueue.Clear();

            var count = 0;
            foreach (var entity in purchaseOrderEntities)
            {
                // count grows only for orders actually added, so skipped entities do not use up
                // the limit. With a limit of 3, the first three qualifying entities are kept.
                if (count >= config.MaxPurchaseOrderCount)
                {
                    break;
                }

                if (!ECS.EntityManager.HasComponent<HasSpaceshipComponent>(entity))
                {
                    continue;
                }

                if (ECS.EntityManager.HasComponent<PurchaseOrderCompletionComponent>(entity))
                {
                    continue;
                }

                var purchaseOrderComponent = ECS.EntityManager.GetComponentData<PurchaseOrderComponent>(entity);

                var purchaseOrderID = purchaseOrderComponent.PurchaseOrderID;

                var isMerchant = purchaseOrderComponent.IsMerchant;

                // PurchaseOrderID is used as a position in config.PurchaseOrders, and ElementAt
                // throws if it is out of range.
                var purchaseOrder = new PurchaseOrderInstance(purchaseOrdersInfos.ElementAt(purchaseOrderID), entity, isMerchant);

                m_purchaseOrderQueue.Add(purchaseOrder);

                count++;
            }

            purchaseOrderEntities.Dispose();
        }

        /// <summary>
        /// Only refreshes orders already in the list; entities are queried only from the
        /// constructor.
        /// </summary>
        public void RefreshOrderData()
        {
            foreach (var orderInstance in m_purchaseOrderQueue)
            {
                orderInstance.UpdateState();
            }
        }

    }

}
