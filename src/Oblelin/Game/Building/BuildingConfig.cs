/*
 * Describes one building type as a Unity asset and turns that description into ECS state when a
 * building is placed. The serialized fields hold display and build info, add-on slots, rooms, job
 * slots, foundation and entry-tile flags, unlock requirements and exterior modules.
 * InitializeEntity adds the building's components and creates one empty job slot per job slot
 * config. It then dispatches a BUILD_ADDON event for each building-level add-on slot. Finally it
 * creates a child room entity per room config and dispatches BUILD_ADDON for each of that room's
 * slots. Add-ons are not built here but by whatever listens to that event.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.Events;
using Oblelin.Engine;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.Building
{
    /// <summary>
    /// Lets designers create new building assets from Unity's Assets &gt; Create menu under the
    /// Oblelin/Config path.
    /// </summary>
    [CreateAssetMenu(fileName = "BuildingConfig", menuName = "Oblelin/Config/Building")]
    public class BuildingConfig : ParentEntityConfig, IBuildableObjectInfo
    {
        [SerializeField] private GeneralInfo m_generalInfo;
        [SerializeField] private BuildableObjectInfo m_buildableObjectInfo;
        [SerializeField] private List<BuildingAddOnSlotConfig> m_buildingAddOnSlots;
        [SerializeField] private List<RoomConfig> m_rooms;
        [SerializeField] private List<JobSlotConfig> m_jobSlots;
        /// <summary>
        /// All three placement flags default to true, so a new asset needs a foundation grid, a
        /// foundation and entry tiles unless a designer turns them off.
        /// </summary>
        [SerializeField] private bool m_useFoundationGrid = true;
        [SerializeField] private bool m_requireFoundation = true;
        [SerializeField] private bool m_requireEntryTiles = true;
        [SerializeField] private UnlockRequirements m_unlockRequirements;
        [SerializeField] private List<ExteriorModuleConfig> m_exteriorModules;
        [SerializeField] private float m_exteriorRadiusLimit;
        
        public GeneralInfo GeneralInfo => m_generalInfo;
        public BuildableObjectInfo BuildableObjectInfo => m_buildableObjectInfo;

        public List<BuildingAddOnSlotConfig> BuildingAddOnSlots => m_buildingAddOnSlots;
        public List<RoomConfig> Rooms => m_rooms;
        public List<JobSlotConfig> JobSlots => m_jobSlots;
        public bool UseFoundationGrid => m_useFoundationGrid;
        public bool RequireFoundation => m_requireFoundation;
        public bool RequireEntryTiles => m_requireEntryTiles;
        public UnlockRequirements UnlockRequirements => m_unlockRequirements;
        [SerializeField] public float ExteriorRadiusLimit => m_exteriorRadiusLimit;
        /// <summary>
        /// Exposed through a read-only interface, unlike the other lists, which callers receive as
        /// mutable List instances.
        /// </summary>
        public IReadOnlyCollection<ExteriorModuleConfig> ExteriorModules => m_exteriorModules;

        public BuildingConfig()
        {
            // Seeds the inherited component-config list with a name component config, so new
            // assets start with an entity name.
            m_entityComponentConfigs = new List<IEntityComponentConfig>
            {
                new EntityNameComponentConfig()
            };
        }

        public override void InitializeEntity(Entity entity)
        {
            // The base call runs first. The ChildEntityGroup buffer read further down is not added
            // in this method, so it must already exist on the entity.
            base.InitializeEntity(entity);
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddBuffer<BuildingAddOnSlotBufferComponent>(entity);
            EntityManager.AddComponent<BuildingComponent>(entity);
            EntityManager.AddComponent<StaticTransformComponent>(entity);
            EntityManager.AddComponent<QualityComponent>(entity);
            EntityManager.AddComponent<LocalToWorld>(entity);
            EntityManager.AddComponent<Unity.Transforms.Static>(entity);

            // One entry per job slot config, with SlotIndex equal to the config's list position
            // and no companion assigned.
            DynamicBuffer<JobSlotData> jobSlotData = EntityManager.AddBuffer<JobSlotData>(entity);
            for (int i = 0; i < JobSlots.Count; i++)
            {
                jobSlotData.Add(new JobSlotData
                {
                    SlotIndex = i,
                    CompanionEntity = Entity.Null
                });
            }

            // Add-on slot numbers are shared across the building and all its rooms and are
            // incremented before use, so they start at 1. With 2 building slots and rooms holding
            // 1 and 3 slots, the numbers are 1–2, then 3, then 4–6. Reordering slots or rooms
            // renumbers every slot that follows.
            int slotIndexOffset = 0;
            // Only the building-level slot list is null-checked; each room's AddOnSlots list is
            // read directly.
            if (m_buildingAddOnSlots is not null)
            {
                for (var index = 0; index < m_buildingAddOnSlots.Count; index++)
                {
                    slotIndexOffset++;
                    BuildingAddOnSlotConfig addOnSlot = m_buildingAddOnSlots[index];
                    CreateAddOn(entity, addOnSlot, slotIndexOffset);
                }
            }


            for (int i = 0; i < m_rooms.Count; i++)
            {
                RoomConfig roomConfig = m_rooms[i];

                // Each room is its own saved entity, tied to the building both through Parent and
                // through the building's ChildEntityGroup buffer.
                Entity roomEntity = EntityManager.CreateEntity();
                EntityManager.AddComponent<SaveEntityComponent>(roomEntity);
                EntityManager.AddComponent<RoomComponent>(roomEntity);
                EntityManager.AddComponent<QualityComponent>(roomEntity);
                EntityManager.AddComponentData(roomEntity, new Parent
                {
                    Value = entity
                });

                if (roomConfig.IsEmployeeOnly)
                {
                    EntityManager.AddComponent<EmployeeOnlyComponent>(roomEntity);
                }

                // The buffer is fetched again on every pass because the entity creation and
                // component additions above are structural changes, which invalidate earlier
                // DynamicBuffer handles.
                var childEntityGroupBuffer = EntityManager.GetBuffer<ChildEntityGroup>(entity);
                childEntityGroupBuffer.Add(roomEntity);

                for (int j = 0; j < roomConfig.AddOnSlots.Count; j++)
                {
                    slotIndexOffset++;
                    BuildingAddOnSlotConfig addOnSlot = roomConfig.AddOnSlots[j];
                    // Room slots name the building as owner and also pass the room entity, so
                    // listeners can tell them from building-level slots.
                    CreateAddOn(entity, addOnSlot, slotIndexOffset, roomEntity);
                }
            }
        }

        public override void InitializeZoneEntity(Entity entity)
        {
            base.InitializeZoneEntity(entity);
            EntityManager.AddComponent<SpawnComponent>(entity);
            EntityManager.AddComponent<StaticTransformComponent>(entity);
        }

        /// <summary>
        /// Building-level slots leave room as default, which is Entity.Null.
        /// </summary>
        private void CreateAddOn(Entity building, BuildingAddOnSlotConfig addOnSlot, int slotIndex,  Entity room = default)
        {
            // AddOnIndex 0 asks for the first entry in the slot's available add-on list.
            EventBus.Dispatch(BuildingEvents.BUILD_ADDON, new BuildingAddOnConstructData
            {
                AddOnSlot = addOnSlot,
                BuildingAddOnConfigs = addOnSlot.AvailableAddOnList,
                Position = addOnSlot.LocalPosition,
                Rotation = addOnSlot.LocalRotation,
                Building = building,
                AddOnIndex = 0,
                SlotIndex = slotIndex,
                Room = room
            });
        }
    }
}
