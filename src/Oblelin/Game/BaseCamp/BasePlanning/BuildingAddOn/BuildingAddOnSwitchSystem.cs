/*
 * Carries out pending add-on switches, replacing each tagged add-on entity by dispatching a build
 * request for a new one. For each tagged entity it packs the slot config, the slot's full list of
 * available add-ons, its position, rotation, parent building, slot index and requested add-on
 * index into construct data. It then removes the old entity from the building's slot buffer and
 * queues its destruction on the end-simulation command buffer. Finally it dispatches BUILD_ADDON
 * with that data so a listener can build the replacement.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Engine.Events;
using Oblelin.Game.Production;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    using Unity.Entities;
    using Unity.Transforms;
    using Unity.Jobs;
    
    public class BuildingAddOnSwitchSystem : MainThreadSystemBase
    {
        
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        
        protected override void OnUpdate()
        {
            // Commands recorded here take effect only when the end-simulation command buffer
            // system plays them back.
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            
            // WithoutBurst and WithStructuralChanges let the lambda read the managed slot config
            // and call EntityManager and the event bus; Run executes it on the main thread.
            Entities
                .WithAll<BuildingAddOnSwitchComponent>()
                .WithoutBurst()
                .WithStructuralChanges()
                .ForEach((Entity entity, in BuildingAddOnSwitchComponent addOnSwitch, in BuildingAddOnSlotComponent addOnSlot
                    , in Parent building, in Translation position, in Rotation rotation) =>
                {
                    var addOnSlotConfig = addOnSlot.AddOnSlotConfig;
                    var data = new BuildingAddOnConstructData
                    {
                        AddOnSlot = addOnSlotConfig,
                        BuildingAddOnConfigs = addOnSlotConfig.AvailableAddOnList,
                        Position = position.Value,
                        Rotation = rotation.Value,
                        Building = building.Value,
                        AddOnIndex = addOnSwitch.AddOnIndex,
                        SlotIndex = addOnSlot.SlotIndex
                    };

                    // The loop keeps the last matching index; if it stays -1, the entity is not in
                    // the buffer and nothing is removed.
                    var index = -1;
                    var addOnBuffer = EntityManager.GetBuffer<BuildingAddOnSlotBufferComponent>(building.Value);
                    for (int j = 0; j < addOnBuffer.Length; j++)
                    {
                        if (addOnBuffer[j].AddOnEntity == entity)
                        {
                            index = j;
                        }
                    }

                    if (index >= 0)
                    {
                        addOnBuffer.RemoveAt(index);
                    }
                    ecb.RemoveComponent<BuildingAddOnSwitchComponent>(entity);
                    ecb.DestroyEntity(entity);
                    
                    // The event is dispatched at once, while the old entity is only queued for
                    // destruction, so listeners run while it still exists.
                    EventBus.Dispatch(BuildingEvents.BUILD_ADDON, data);
                    
                }).Run();
        }
    }
}
