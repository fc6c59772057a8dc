/*
 * Event-driven system that turns a BUILD_ADDON request into an add-on entity attached to a
 * building. OnUpdate does nothing, so all work happens in the listener registered in OnCreate and
 * removed in OnDestroy. The handler creates the entity from the chosen config and records it in
 * two buffers on the building. It gives the entity transform, zone, slot and parent data and flags
 * the building for a quality recalculation. When a room is given, it links the add-on to that room
 * and adds the add-on's furniture quality to the room's total.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Singletons;
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Parent = Unity.Transforms.Parent;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class BuildAddOnRequestSystem : SystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<BuildingAddOnConstructData>(BuildingEvents.BUILD_ADDON, OnBuildAddOnRequest);
        }

        protected override void OnUpdate()
        {
            
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<BuildingAddOnConstructData>(BuildingEvents.BUILD_ADDON, OnBuildAddOnRequest);
        }

        private void OnBuildAddOnRequest(BuildingAddOnConstructData data)
        {
            // AddOnIndex selects the config from the request's own list, so it must be a valid
            // index into BuildingAddOnConfigs.
            Entity addOnEntity = data.BuildingAddOnConfigs[data.AddOnIndex].CreateEntity();

            // The building must already carry this buffer and the slot buffer below; the add-on is
            // tracked as a child here and by slot index there.
            var addOnBuffer = EntityManager.GetBuffer<ChildEntityGroup>(data.Building);
            addOnBuffer.Add(new ChildEntityGroup() { Value = addOnEntity });
            EntityManager.AddComponentData(addOnEntity, new Translation() { Value = data.Position });
            EntityManager.AddComponentData(addOnEntity, new Rotation() { Value = data.Rotation });
            // The zone is read from the zone manager at the moment of the request, not taken from
            // the building.
            EntityManager.AddSharedComponentData(addOnEntity, new ZoneComponent(){Zone = Singleton<ZoneManager>.Instance.CurrentZone.Id});
            
            EntityManager.AddComponentData(addOnEntity, new BuildingAddOnSlotComponent() { AddOnSlotConfig = data.AddOnSlot, SlotIndex = data.SlotIndex });
            EntityManager.AddComponentData(addOnEntity, new Parent() { Value = data.Building });
            
            DynamicBuffer<BuildingAddOnSlotBufferComponent> buffer = EntityManager.GetBuffer<BuildingAddOnSlotBufferComponent>(data.Building);
            buffer.Add(new BuildingAddOnSlotBufferComponent() { AddOnEntity = addOnEntity, SlotIndex = data.SlotIndex });
            
            // Checked first so that a building already waiting for recalculation is not given the
            // component a second time.
            if (!ECS.Has<QualityCalculateComponent>(data.Building))
            {
                ECS.Add<QualityCalculateComponent>(data.Building);
            }
            
            // Add Furniture details
            if (data.Room != default)
            {
                EntityManager.AddComponentData(addOnEntity, new BelongToRoomComponent()
                {
                    BelongToRoom = data.Room
                });

                // Only add-ons whose created entity carries a furniture quality feed the room; for
                // example, a room at 10 with furniture worth 3 is written back as 13. The room
                // must have a QualityComponent.
                if (EntityManager.HasComponent<FurnitureQualityComponent>(addOnEntity))
                {
                    QualityComponent roomQuality = EntityManager.GetComponentData<QualityComponent>(data.Room);
                    FurnitureQualityComponent furnitureQualityComponent = EntityManager.GetComponentData<FurnitureQualityComponent>(addOnEntity);
                    roomQuality.Value += furnitureQualityComponent.Value;
                
                    EntityManager.SetComponentData(data.Room, roomQuality);
                }
            }
            
            
        }
    }
}
