using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.Building;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    using Oblelin.Engine.Database;
    using Sirenix.OdinInspector;

    /// <summary>
    /// This system is updated before the RequirementCounterSystem to ensure that the counter is updated before checking if the entity should be unlocked.
    /// Listens to BuildingInitComponent to determine if a building (with Entity as the ResearchConfig) is produced.
    /// If the Entity (as the ResearchConfig) is in the unlock requirement list, we decrement the counter and remove the component
    /// </summary>
    [UpdateBefore(typeof(RequirementCounterSystem))]
    public class RequiresBuildingSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Holds only locked items that still wait on at least one building; once an item's buffer
        /// empties the component is removed and it drops out.
        /// </summary>
        private EntityQuery m_researchQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_researchQuery = EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<EntityLockedComponent>(),
                ComponentType.ReadWrite<RequiresBuildingData>(),
                ComponentType.ReadWrite<RequirementCounterComponent>(),
            });

            // With no such locked item left the system never updates, so later building inits are
            // not scanned.
            RequireForUpdate(m_researchQuery);
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
               .WithAll<BuildingInitComponent>()
               .ForEach((Entity entity, in ConfigComponent configComponent) =>
               {
                   // Fetched per built entity because structural changes inside the loop can alter
                   // which items match.
                   NativeArray<Entity> unlockables = m_researchQuery.ToEntityArray(Allocator.Temp);

                   foreach (var unlockable in unlockables)
                   {
                       DynamicBuffer<RequiresBuildingData> requiresBuildingBuffer = EntityManager.GetBuffer<RequiresBuildingData>(unlockable);

                       for (int i = 0; i < requiresBuildingBuffer.Length; i++)
                       {
                           RequiresBuildingData data = requiresBuildingBuffer[i];

                           // At most one matching entry is consumed per built entity, so a buffer
                           // listing the same building twice needs two builds of it.
                           if (configComponent.Value.Id == data.Value)
                           {
                               // The decrement is written straight away, so a later match for the
                               // same item in this update reads the lowered value.
                               int counter = EntityManager.GetComponentData<RequirementCounterComponent>(unlockable).Value - 1;
                               EntityManager.SetComponentData(unlockable, new RequirementCounterComponent { Value = counter });
                               requiresBuildingBuffer.RemoveAt(i);
                               break;
                           }
                       }

                       // Also runs for items that had no match this time; an empty buffer is
                       // removed so the item leaves the query.
                       if (requiresBuildingBuffer.Length == 0)
                       {
                           EntityManager.RemoveComponent<RequiresBuildingData>(unlockable);
                       }
                   }

                   unlockables.Dispose();
               })
               .WithoutBurst()
               .WithStructuralChanges()
               .Run();
        }
    }
}
