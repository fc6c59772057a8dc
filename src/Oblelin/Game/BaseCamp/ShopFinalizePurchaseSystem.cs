/*
 * Runs after ShopSellItemsSystem, and only while a NextDayComponent entity exists. On start it
 * reuses the entity that carries an EndOfDayPurchaseResult buffer, or creates one, and tags it for
 * saving. It destroys that entity when the system is destroyed. A helper turns a sale price into
 * Service mastery points for the player and the store buildings.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Character;
using UnityEngine;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Engine.Events;
using Unity.Collections;
using Game.Character.Scripts.Mastery;

namespace Oblelin.Game.BaseCamp
{
    [UpdateAfter(typeof(ShopSellItemsSystem))]
    public partial class ShopFinalizePurchaseSystem : MainThreadSystemBase
    {
        Entity m_resultEntity;
        EntityQuery m_storeQuery;

        private const NonCombatMasteryType MASTERY_TYPE = NonCombatMasteryType.Service;

        protected override void OnCreate()
        {
            base.OnCreate();
            
            // Update is gated on this query, so the system does nothing until some entity has
            // NextDayComponent.
            base.RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<Oblelin.Game.Phase.NextDayComponent>()));
            
            // The store buildings matched here receive the mastery points in
            // DispatchMasteryPoints.
            m_storeQuery = GetEntityQuery(ComponentType.ReadOnly<StoreBuildingComponent>());
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();

            Entity resultEntity;
            bool hasResult = TryGetSingletonEntity<EndOfDayPurchaseResult>(out resultEntity);
            if (hasResult)
            {
                m_resultEntity = resultEntity;
            }
            else
            {
                m_resultEntity = EntityManager.CreateEntity();
                EntityManager.AddBuffer<EndOfDayPurchaseResult>(m_resultEntity);
            }

            // This is added on both paths, so a reused result entity also ends up carrying
            // SaveEntityComponent.
            EntityManager.AddComponent<SaveEntityComponent>(m_resultEntity);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The result entity belongs to this system and is destroyed with it, even when it was
            // reused rather than created.
            EntityManager.DestroyEntity(m_resultEntity);
        }

        private void DispatchMasteryPoints(int price)
        {
            // A price of zero or less awards nothing and returns before the player singleton is
            // looked up.
            if (price <= 0) return;
            
            // Get the player entity
            Entity playerEntity = GetSingletonEntity<PlayerCharacterComponent>();
            
            // The price maps one-to-one to points. A sale of 250 broadcasts 250 Service points for
            // the player, then gives the same amount to the store buildings.
            MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((playerEntity, NonCombatMasteryType.Service, price), playerEntity);
            
            NonCombatMasteryHelper.DispatchMasteryPointsToBuildings(m_storeQuery, NonCombatMasteryType.Service, price);
        }
    }
}
