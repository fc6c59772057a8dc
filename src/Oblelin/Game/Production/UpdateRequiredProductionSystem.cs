/*
 * Sets the required production points of every running or queued production in production-building
 * modules, scaled by the player's Production mastery modifier, and does it again each time the
 * player's stats change. OnCreate builds the building query and subscribes to PLAYER_CREATED; that
 * handler moves the stats listener from the previous player entity to the new one. A stats update
 * from a PlayerCharacterLogic walks every Production-type building, then each child module that
 * has an active production, then that module's active and queued productions. Each one gets
 * Required = max(1, DefaultRequired − DefaultRequired × modifier). Because every pass starts again
 * from DefaultRequired, repeated stat changes do not compound.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Game.General.Scripts.Player.Base;
using Game.Character.Scripts.Mastery;
using Game.General.Scripts.Player;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.Character;


namespace Oblelin.Game.Production
{
    public class UpdateRequiredProductionSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Matches entities that have a ProductionBuildingComponent, a ChildEntityGroup buffer and
        /// JobSlotData.
        /// </summary>
        private EntityQuery m_productionBuildingEntityQuery;

        /// <summary>
        /// The player entity whose STATS_UPDATED events are being listened to; it stays Entity.Null
        /// until PLAYER_CREATED fires.
        /// </summary>
        private Entity m_player;
        protected override void OnCreate()
        {
            base.OnCreate();

            m_productionBuildingEntityQuery = GetEntityQuery(ComponentType.ReadOnly<ProductionBuildingComponent>(),
                                                            ComponentType.ReadWrite<ChildEntityGroup>(),
                                                            ComponentType.ReadWrite<JobSlotData>());

            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
            EventBus.WithContext(m_player).RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnCharacterStatsUpdated);
        }

        private void OnPlayerCreated()
        {
            // Removing the listener from the old player before m_player is overwritten leaves only
            // one subscription when a player is created again.
            EventBus.WithContext(m_player).RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnCharacterStatsUpdated);

            m_player = GameData.Instance.PlayerEntity;

            EventBus.WithContext(m_player).AddListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnCharacterStatsUpdated);
        }

        private void OnCharacterStatsUpdated(BaseCharacterLogic characterLogic)
        {
            // Only the player's stats count, because the mastery modifier comes from the player.
            if (characterLogic is PlayerCharacterLogic)
            {
                UpdateBuildingProduction();
            }
        }
        
        
        private void UpdateBuildingProduction()
        {
            // This TempJob array is disposed once every building has been processed.
            var productionBuildingEntities = m_productionBuildingEntityQuery.ToEntityArray(Allocator.TempJob);

            for (int i = 0; i < productionBuildingEntities.Length; i++)
            {
                Entity buildingEntity = productionBuildingEntities[i];

                var productionBuildingComponent = EntityManager.GetComponentData<ProductionBuildingComponent>(buildingEntity);

                // The query also matches other building types, and this check skips them.
                if (productionBuildingComponent.Type != ProductionBuildingType.Production)
                    continue;

                var children = EntityManager.GetBuffer<ChildEntityGroup>(buildingEntity);

                for (int j = 0; j < children.Length; j++)
                {
                    var childEntity = (Entity)children[j];

                    // Modules without an active production are skipped, so their queued
                    // productions are not updated either.
                    if (EntityManager.HasComponent<ActiveProductionComponent>(childEntity))
                        UpdateModuleProduction(buildingEntity, childEntity);
                }
            }

            productionBuildingEntities.Dispose();
        }

        private void UpdateModuleProduction(Entity building, Entity module)
        {
            // The modifier is read from the singleton PlayerCharacterComponent entity rather than
            // m_player, and it is computed per module because it depends on the building.
            float modifier = NonCombatMasteryHelper.GetMasteryModifier(GetSingletonEntity<PlayerCharacterComponent>(), building, global::Game.Character.Scripts.Mastery.NonCombatMasteryType.Production);

            var activeProduction = EntityManager.GetComponentData<ActiveProductionComponent>(module);
            var activeProductionEntity = activeProduction.Value;
            UpdateProduction(activeProductionEntity, modifier);

            // The buffer is copied to a NativeArray before the loop and disposed after it.
            var queuedProductions = EntityManager.GetBuffer<QueuedProduction>(module).ToNativeArray(Allocator.TempJob);

            for (int i = 0; i < queuedProductions.Length; i++)
            {
                var queuedProduction = queuedProductions[i];
                var queuedProductionEntity = queuedProduction.Value;

                UpdateProduction(queuedProductionEntity, modifier);
            }

            queuedProductions.Dispose();
        }

        private void UpdateProduction(Entity production, float modifier)
        {
            // Finished productions keep whatever Required value they had.
            if (HasComponent<ProductionFinishedComponent>(production))
                return;

            var productionProgress = EntityManager.GetComponentData<ProductionProgressComponent>(production);

            int defaultRequired = productionProgress.DefaultRequired;
            // For example, default 100 with modifier 0.25 gives 75, and default 10 with modifier
            // 0.15 gives 8.5, which truncates to 8. A modifier of 1 or more clamps the result to
            // 1, and a negative modifier raises it above the default.
            int required = (int)Mathf.Max(1, defaultRequired - defaultRequired * modifier);

            productionProgress.Required = required;

            EntityManager.SetComponentData(production, productionProgress);
        }
    }
}
