/*
 * For each building entity flagged with QualityCalculateComponent whose QualityComponent has
 * changed, recomputes quality from its building config and job slots and stores it rounded to an
 * integer. It then queues removal of the flag and broadcasts the summed quality of all buildings
 * along with the entity. The system is ordered after EmployeeHappinessSystem.
 */
using Engine.GeneralECS.Runtime;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Oblelin.Game.Building;

namespace Oblelin.Game.BaseCamp
{
    [UpdateAfter(typeof(EmployeeHappinessSystem))]
    internal class BuildingQualityCalculationSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // Structural changes cannot be made inside the ForEach, so flag removal is queued here
            // and takes effect when the end-of-simulation buffer plays back.
            EntityCommandBuffer ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            Entities
                .WithAll<BuildingComponent, QualityCalculateComponent>()
                .WithChangeFilter<QualityComponent>()
                .WithoutBurst()
                .ForEach((
                    Entity entity,
                    ref QualityComponent qualityComponent,
                    in DynamicBuffer<JobSlotData> jobSlots,
                    in ConfigComponent configComponent) =>
                {
                    
                    // Throws InvalidCastException if the entity's config is not a BuildingConfig.
                    BuildingConfig config = (BuildingConfig)configComponent.Value;
                    
                    // Mathf.RoundToInt rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
                    qualityComponent.Value = UnityEngine.Mathf.RoundToInt(
                        BuildingQualityUtils.CalculateBuildingQuality(entity, config, jobSlots));
                    ecb.RemoveComponent<QualityCalculateComponent>(entity);

                    // The payload is the total across all buildings, not this building's value.
                    EventBus.Broadcast(
                        BuildingEvents.BUILDING_QUALITY_CHANGED,
                        BuildingQualityUtils.GetTotalBuildingQuality(), entity);
                }).Run();
        }
    }
}
