/*
 * Each update, finds research entities whose ResearchDoneComponent changed and matches each one's
 * config against locked entities' RequiresResearchData buffers. A match lowers that entity's
 * counter by one and removes the entry. When a buffer empties, its component is removed, which
 * drops the entity from the query. Counter writes and removals go straight through EntityManager
 * inside the loop, which needs structural changes and no Burst.
 */
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// Listens to ResearchDoneComponent to determine if a research has been completed (for Entity as the ResearchConfig).
    /// If the Entity (as the ResearchConfig) is in the unlock requirement list, we decrement the counter and remove the component
    /// </summary>
    public class RequiresResearchSystem : MainThreadSystemBase
    {
        private EntityQuery m_researchQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_researchQuery = EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<EntityLockedComponent>(),
                ComponentType.ReadWrite<RequiresResearchData>(),
                ComponentType.ReadWrite<RequirementCounterComponent>(),
            });

            // The system skips updating while no locked entity is still waiting on research.
            RequireForUpdate(m_researchQuery);
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            // The change filter works per chunk, so a finished research can be visited again when
            // something else in its chunk changes. Its matched entries are already gone by then,
            // so nothing is decremented twice.
            Entities
                .WithAll<ResearchComponent, ResearchDoneComponent>()
                .WithChangeFilter<ResearchDoneComponent>()
                .ForEach((Entity entity, in ConfigComponent configComponent) =>
                {
                    // The query is read inside the loop, so each finished research sees the
                    // removals made for earlier ones in the same update.
                    NativeArray<Entity> unlockables = m_researchQuery.ToEntityArray(Allocator.Temp);

                    foreach (var unlockable in unlockables)
                    {
                        DynamicBuffer<RequiresResearchData> requiresResearchBuffer = EntityManager.GetBuffer<RequiresResearchData>(unlockable);

                        for (int i = 0; i < requiresResearchBuffer.Length; i++)
                        {
                            RequiresResearchData data = requiresResearchBuffer[i];

                            if (configComponent.Value.Id == data.Value)
                            {
                                int counter = EntityManager.GetComponentData<RequirementCounterComponent>(unlockable).Value - 1;
                                // Written directly, so later reads in this update see the new counter.
                                EntityManager.SetComponentData(unlockable, new RequirementCounterComponent { Value = counter });
                                requiresResearchBuffer.RemoveAt(i);
                                // Stopping at the first match means one completion lowers the
                                // counter by exactly one, even if the config appears in the buffer
                                // more than once.
                                break;
                            }
                        }

                        // Example: a buffer holding two configs with a counter of 2; after both
                        // researches finish, the counter is 0 and the buffer component is removed.
                        if (requiresResearchBuffer.Length == 0)
                        {
                            EntityManager.RemoveComponent<RequiresResearchData>(unlockable);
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
