/*
 * Reacts to disable and reenable events for an owner entity by adding or removing a stop tag on
 * it. Each update, it marks the production referenced by every stopped owner's
 * ActiveProductionComponent for cancellation. Listeners are registered on creation and removed on
 * destruction, so events only act while the system exists.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Unity.Entities;
using Unity.Collections;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public class ProductionStopSystem : MainThreadSystemBase
    {
        private EntityQuery m_stopedProductionModules;
        private EntityQuery m_preStopedAutoProductionModules;

        #region Components lifecycle

        protected override void OnCreate()
        {
            base.OnCreate();
            // Matches owners that carry both the stop tag and an ActiveProductionComponent, that
            // is, disabled buildings with a production currently assigned.
            m_stopedProductionModules = GetEntityQuery(ComponentType.ReadOnly<ProductionStopComponent>(), ComponentType.ReadOnly<ActiveProductionComponent>());
            m_stopedProductionModules = GetEntityQuery(ComponentType.ReadOnly<ProductionStopComponent>(), ComponentType.ReadOnly<ActiveProductionComponent>());
            EventBus.AddListener<Entity>(ProductionEvents.DISABLE, OnProductionDisable);
            EventBus.AddListener<Entity>(ProductionEvents.REENABLE, OnProductionReenable);
        }

        protected override void OnDestroy()
        {
            EventBus.RemoveListener<Entity>(ProductionEvents.DISABLE, OnProductionDisable);
            EventBus.RemoveListener<Entity>(ProductionEvents.REENABLE, OnProductionReenable);
            base.OnDestroy();
        }

        #endregion

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            //Handling Global disabling
            if (m_stopedProductionModules.CalculateEntityCount() > 0)
            {
                // The TempJob array must be disposed in the same update, as done after the loop.
                var stopedModules = m_stopedProductionModules.ToEntityArray(Allocator.TempJob);
                var activeComponent = new ActiveProductionComponent();
                for (int i = 0; i < stopedModules.Length; i++)
                {
                    activeComponent = EntityManager.GetComponentData<ActiveProductionComponent>(stopedModules[i]);
                    // ActiveProductionComponent.Value points at the production entity; the check
                    // stops a cancel tag being added again on later frames while the owner stays
                    // stopped.
                    if (!EntityManager.HasComponent<ProductionCancelComponent>(activeComponent.Value))
                        EntityManager.AddComponent<ProductionCancelComponent>(activeComponent.Value);
                }
                stopedModules.Dispose();
            }
        }

        private void OnProductionDisable(Entity ownerEntity)
        {
            // Applied immediately through EntityManager instead of a command buffer, so the next
            // OnUpdate already sees the owner as stopped.
            EntityManager.AddComponent<ProductionStopComponent>(ownerEntity);
        }

        private void OnProductionReenable(Entity ownerEntity)
        {
            if (EntityManager.HasComponent<ProductionStopComponent>(ownerEntity))
                EntityManager.RemoveComponent<ProductionStopComponent>(ownerEntity);
        }
    }
}
