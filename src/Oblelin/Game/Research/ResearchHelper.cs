/*
 * Gathers the player-facing research rules on top of the ECS world. Research state lives as tag
 * components on each research entity (unlocked, started, scheduled, done), while each science lab
 * holds an ordered QueuedResearch buffer. CanStartResearch and CanResumeResearch check the
 * conditions. StartResearch, StopResearch, ResumeResearch and ReorderQueue then change the buffer
 * and tags and raise ResearchEvents so listeners refresh. The start and resume methods do not
 * repeat those checks, so callers run the matching Can method first. Estimation methods walk a
 * lab's queue in order, treating the lab's daily tech points as consumed by earlier entries first.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using EntityUnlockedComponent = Oblelin.Game.Research.UnlockRequirement.EntityUnlockedComponent;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Research
{
    using static Oblelin.Engine.GeneralECS.Common.ECS;

    public static class ResearchHelper
    {
        /// <summary>
        /// Matches research entities that are not yet done, so a count of zero means every research
        /// is finished.
        /// </summary>
        private static EntityQueryWrapper allResearchDone =
            new EntityQueryWrapper(() => ECS.EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[] { ComponentType.ReadOnly<ResearchComponent>() },
                None = new[] { ComponentType.ReadOnly<ResearchDoneComponent>() }
            }));

        public static bool IsAllResearchDone => allResearchDone.Query.CalculateEntityCount() == 0;

        public static Entity FindResearchEntity(this ResearchConfig researchConfig)
        {
            return GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(researchConfig);
        }

        /// <summary>
        /// Checks return false at the first failure, in this order: queue space, money after the
        /// mastery discount, unlock tag, requirement counter, then warehouse resources from the
        /// research entity's ResourceInput buffer.
        /// </summary>
        public static bool CanStartResearch(Entity building, ResearchConfig config)
        {
            if (!CheckQueueSize(building))
                return false;

            if (!CheckRequiredMoney(config, building))
                return false;

            Entity researchEntity = GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(config);

            if (!CheckIfUnlocked(researchEntity))
                return false;

            if (!CheckRequirements(researchEntity))
                return false;

            var requiredItems = ECS.EntityManager.GetBuffer<ResourceInput>(researchEntity);
            if (!CheckRequiredResources(ref requiredItems))
                return false;

            return true;
        }

        /// <summary>
        /// Only research that was started before and is not currently scheduled can resume, and the
        /// lab must also have free queue space.
        /// </summary>
        public static bool CanResumeResearch(Entity building, ResearchConfig config)
        {
            Entity researchEntity = GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(config);

            if (!ECS.Has<ResearchStartedComponent>(researchEntity))
                return false;

            return CheckQueueSize(building) && !ECS.Has<ScheduledResearchComponent>(researchEntity);
        }

        /// <summary>
        /// Spends resources and money first, then appends the research to the end of the lab's
        /// queue. Nothing is checked here, so it relies on CanStartResearch having passed.
        /// </summary>
        public static void StartResearch(Entity building, ResearchConfig config)
        {
            ResearchSystemGroup researchGroup = GetExistingSystem<ResearchSystemGroup>();
            var em = ECS.EntityManager;
            var entity = researchGroup.FindResearchEntity(config);
            var requiredItems = ECS.EntityManager.GetBuffer<ResourceInput>(entity);
            DeductRequiredResources(ref requiredItems);
            DeductRequiredMoney(config, building);

            var queue = em.GetBuffer<QueuedResearch>(building);
            int originalSize = queue.Length;
            // originalSize is the index the new entry takes, and it is reported in the
            // queue-change event.
            queue.Add(new QueuedResearch { Value = entity });

            em.AddComponentData(entity, new ResearchFacilityComponent { Value = building });
            // Dropping the counter makes CheckRequirements return true for this entity from now
            // on.
            em.RemoveComponent<RequirementCounterComponent>(entity);
            em.AddComponent<ScheduledResearchComponent>(entity);
            // This tag is not removed by StopResearch, which is what lets CanResumeResearch accept
            // the research later without paying again.
            em.AddComponent<ResearchStartedComponent>(entity);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_STARTED, config);
            EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, config);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED,
                              new ResearchEvents.ResearchQueueChangeEvent
                              {
                                  ScienceLab = building,
                                  Mode = ResearchEvents.ResearchQueueChangeEvent.Change.Add,
                                  Entity = entity,
                                  OriginIndex = -1,
                                  Index = originalSize
                              });
        }

        /// <summary>
        /// Removes the first queue entry for this research. If none is found, the event reports
        /// index -1. Neither the started tag nor ResearchProgressComponent is removed.
        /// </summary>
        public static void StopResearch(Entity building, ResearchConfig config)
        {
            ResearchSystemGroup researchGroup = GetExistingSystem<ResearchSystemGroup>();
            var em = ECS.EntityManager;
            var entity = researchGroup.FindResearchEntity(config);

            var queue = em.GetBuffer<QueuedResearch>(building);
            int originalIndex = -1;
            for (int i = 0; i < queue.Length; i++)
            {
                if (queue[i].Value == entity)
                {
                    originalIndex = i;
                    queue.RemoveAt(i);
                    break;
                }
            }

            // Every entry left in the queue gets a state-change broadcast, since the removal
            // shifted their positions.
            for (int i = 0; i < queue.Length; i++)
                EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, ECS.GetConfig<ResearchConfig>(queue[i].Value));

            em.RemoveComponent<ResearchFacilityComponent>(entity);
            em.RemoveComponent<ScheduledResearchComponent>(entity);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_STOPPED, config);
            EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, config);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED,
                              new ResearchEvents.ResearchQueueChangeEvent
                              {
                                  ScienceLab = building,
                                  Mode = ResearchEvents.ResearchQueueChangeEvent.Change.Removed,
                                  Entity = entity,
                                  OriginIndex = -1,
                                  Index = originalIndex
                              });
        }

        /// <summary>
        /// Moves the entry at from to to, shifting the entries in between one step back toward
        /// from, and both indices must lie inside the queue. Example: queue [A,B,C,D] with from 1
        /// and to 3 gives step 1, copies C to 1 and D to 2, then writes B at 3, giving [A,C,D,B].
        /// </summary>
        public static void ReorderQueue(this Entity scienceLab, int from, int to)
        {
            var queue = GetQueue(scienceLab);

            QueuedResearch v = queue[from];

            // Mathf.Sign returns 1 for zero, so when from equals to the step is 1, the shift loop
            // is skipped and the notify loop below runs once.
            int step = (int)Mathf.Sign(to - from);
            for (int i = from; i != to; i += step)
                queue[i] = queue[i + step];

            queue[to] = v;

            // Notifies each entry whose position may have changed, from from to to inclusive.
            for (int i = from; i != to + step; i += step)
                EventBus.WithContext(ECS.GetConfig<ResearchConfig>(queue[i].Value))
                        .Dispatch(ResearchEvents.ON_RESEARCH_STATE_CHANGED);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_STATE_CHANGED);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED,
                              new ResearchEvents.ResearchQueueChangeEvent
                              {
                                  ScienceLab = scienceLab,
                                  Mode = ResearchEvents.ResearchQueueChangeEvent.Change.Moved,
                                  Entity = v.Value,
                                  OriginIndex = from,
                                  Index = to
                              });
        }

        /// <summary>
        /// Re-queues a stopped research at the end of the lab's queue without charging money or
        /// resources again. CanResumeResearch is the matching check.
        /// </summary>
        public static void ResumeResearch(Entity building, ResearchConfig config)
        {
            ResearchSystemGroup researchGroup = GetExistingSystem<ResearchSystemGroup>();
            var em = ECS.EntityManager;
            var entity = researchGroup.FindResearchEntity(config);

            var queue = em.GetBuffer<QueuedResearch>(building);
            int originalSize = queue.Length;
            queue.Add(new QueuedResearch { Value = entity });

            em.AddComponent<ScheduledResearchComponent>(entity);
            em.AddComponentData(entity, new ResearchFacilityComponent { Value = building });

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_RESUMED, config);
            EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, config);

            EventBus.Dispatch(ResearchEvents.ON_RESEARCH_QUEUE_CHANGED,
                              new ResearchEvents.ResearchQueueChangeEvent
                              {
                                  ScienceLab = building,
                                  Mode = ResearchEvents.ResearchQueueChangeEvent.Change.Add,
                                  Entity = entity,
                                  OriginIndex = -1,
                                  Index = originalSize
                              });
        }

        public static int GetDefaultQueueSize(Entity building)
        {
            return ECS.Get<ScienceLabComponent>(building).DefaultQueueSize;
        }

        /// <summary>
        /// True while the queue holds fewer entries than the lab's DefaultQueueSize, so a size of 0
        /// blocks all queuing.
        /// </summary>
        public static bool CheckQueueSize(Entity building)
        {
            var queue = ECS.EntityManager.GetBuffer<QueuedResearch>(building);
            return queue.Length < GetMaxQueueSize(building);
        }

        public static int GetMaxQueueSize(this Entity building)
        {
            return ECS.Get<ScienceLabComponent>(building).DefaultQueueSize;
        }

        public static INativeList<QueuedResearch> GetQueue(this Entity building)
        {
            return ECS.EntityManager.GetBuffer<QueuedResearch>(building);
        }

        /// <summary>
        /// Linear search that returns -1 when the research is not in this lab's queue.
        /// </summary>
        public static int GetIndexInQueue(Entity building, Entity research)
        {
            var queue = GetQueue(building);

            for (int i = 0; i < queue.Length; i++)
            {
                if (queue[i].Value == research)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Out-of-range indices, including negatives, give Entity.Null instead of throwing.
        /// </summary>
        public static Entity GetQueuedResearch(Entity building, int index)
        {
            var queue = GetQueue(building);

            if (index < 0 || index >= queue.Length)
                return Entity.Null;

            return queue[index].Value;
        }

        /// <summary>
        /// Scans every science lab's queue and returns the first lab that holds the research. The
        /// TempJob entity array is disposed in the finally block on both the found and not-found
        /// paths.
        /// </summary>
        public static bool TryGetAssignedQueue(Entity research, out (Entity scienceLab, INativeList<QueuedResearch> queue) result)
        {
            NativeArray<Entity> scienceLabs = GetExistingSystem<ResearchSystemGroup>().ScienceLabs.ToEntityArray(Allocator.TempJob);

            try
            {
                foreach (Entity scienceLab in scienceLabs)
                {
                    INativeList<QueuedResearch> queue = GetQueue(scienceLab);

                    int queueLength = queue.Length;
                    for (int i = 0; i < queueLength; i++)
                    {
                        if (queue[i].Value == research)
                        {
                            result.scienceLab = scienceLab;
                            result.queue = queue;

                            return true;
                        }
                    }
                }

                result = default;
                return false;
            }
            finally
            {
                scienceLabs.Dispose();
            }
        }

        public static bool CheckIfUnlocked(Entity research)
        {
            return ECS.Has<EntityUnlockedComponent>(research);
        }

        public static bool CheckIfDone(Entity research)
        {
            return ECS.Has<ResearchDoneComponent>(research);
        }

        public static bool CheckIfStarted(Entity research)
        {
            return ECS.Has<ResearchStartedComponent>(research);
        }

        public static bool CheckIfQueued(Entity research)
        {
            return ECS.Has<ScheduledResearchComponent>(research);
        }

        /// <summary>
        /// Combines flags: Done, Started and Queued are added when their tags exist, and exactly
        /// one of Unlocked or NotUnlocked is always included.
        /// </summary>
        public static ResearchState GetState(this Entity research)
        {
            return (0
            | (CheckIfDone(research) ? ResearchState.Done : 0)
            | (CheckIfUnlocked(research) ? ResearchState.Unlocked : ResearchState.NotUnlocked)
            | (CheckIfStarted(research) ? ResearchState.Started : 0)
            | (CheckIfQueued(research) ? ResearchState.Queued : 0));
        }

        /// <summary>
        /// Research without a RequirementCounterComponent counts as meeting its requirements;
        /// otherwise the counter must have reached 0.
        /// </summary>
        public static bool CheckRequirements(Entity research)
        {
            if (!ECS.Has<RequirementCounterComponent>(research))
                return true;

            return ECS.Get<RequirementCounterComponent>(research).Value == 0;
        }

        public static bool CheckRequiredMoney(ResearchConfig config, Entity building)
        {
            return MoneyHelper.HasEnoughMoney(GetResearchCost(config, building));
        }

        /// <summary>
        /// The mastery modifier is capped at 1 and taken off as a fraction. Example: RequiredMoney
        /// 200 and a modifier of 0.25 give 200 - 50 = 150. A modifier of 1.5 is capped to 1 and
        /// gives 0. The cast to uint drops any fraction.
        /// </summary>
        public static uint GetResearchCost(ResearchConfig config, Entity building)
        {
            float masteryMod = NonCombatMasteryHelper.GetMasteryModifier(Singleton<GameData>.Instance.PlayerEntity, building, NonCombatMasteryType.Research);
            masteryMod = Mathf.Min(1f, masteryMod);
            return (uint)(config.RequiredMoney - config.RequiredMoney * masteryMod);
        }

        /// <summary>
        /// Compares config.RequiredItems against the warehouse by item id alone, ignoring level,
        /// and fails on the first shortfall.
        /// </summary>
        public static bool CheckRequiredItems(ResearchConfig config)
        {
            IReadOnlyCollection<ItemQuantity> requiredItems = config.RequiredItems;

            IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            foreach (ItemQuantity item in requiredItems)
            {
                if (storage.GetQuantity(StorageExtension.IfItemConfigIdMatch(item.ItemID)) < item.Quantity)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the research entity's ResourceInput buffer and matches item id, amount and level
        /// against the warehouse. This is the check CanStartResearch runs.
        /// </summary>
        public static bool CheckRequiredResources(ref DynamicBuffer<ResourceInput> buffer)
        {
            IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            for (int i = 0; i < buffer.Length; i++)
            {
                var itemId = buffer[i].Value;
                int quantity = buffer[i].Amount;
                int level = buffer[i].Level;
                if (!storage.Has(new ItemQuantity(itemId, quantity, level)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gives default progress and false when the entity has no ResearchProgressComponent.
        /// </summary>
        public static bool TryGetProgress(this Entity research, out ResearchProgressComponent progress)
        {
            if (!ECS.Has<ResearchProgressComponent>(research))
            {
                progress = default;
                return false;
            }

            progress = ECS.Get<ResearchProgressComponent>(research);
            return true;
        }

        public static int GetProducedTechPoints(Entity building)
        {
            return GetExistingSystem<GeneratedResearchSystem>().GetGeneratedResearch(building);
        }

        /// <summary>
        /// Estimates how many of tomorrow's points reach this research. In each lab, entries ahead
        /// of it use up the lab's points first. The needed value subtracts what earlier labs
        /// already supplied, so the total never passes what is left. Example: a lab makes 10 points
        /// and its queue is [A needing 4, this needing 20]; A leaves 6, so 6 is returned.
        /// </summary>
        public static int GetAddedPointsNextDay(this Entity research)
        {
            int result = 0;

            NativeArray<Entity> scienceLabs = GetExistingSystem<ResearchSystemGroup>().ScienceLabs.ToEntityArray(Allocator.TempJob);
            try
            {
                foreach (Entity scienceLab in scienceLabs)
                {
                    INativeList<QueuedResearch> queue = GetQueue(scienceLab);
                    int unassignedPoints = GetProducedTechPoints(scienceLab);

                    for (int i = 0; i < queue.Length; i++)
                    {
                        if (queue[i].Value == research && TryGetProgress(research, out ResearchProgressComponent progress))
                        {
                            int needed = Mathf.Max(0, progress.Required - progress.Current - result);
                            result += Mathf.Min(unassignedPoints, needed);
                        }
                        else if (TryGetProgress(queue[i].Value, out ResearchProgressComponent otherProgress))
                        {
                            int needed = Mathf.Max(0, otherProgress.Required - otherProgress.Current);
                            unassignedPoints = Mathf.Max(0, unassignedPoints - needed);
                        }
                    }
                }
            }
            finally
            {
                scienceLabs.Dispose();
            }

            return result;
        }

        /// <summary>
        /// RemainingDaysSelf is the number of days to finish this research alone at the lab's rate.
        /// RemainingDaysInQueue sums the remaining points of every entry up to and including this
        /// one, or of the whole queue if it is absent. Both are -1 when the lab makes no points,
        /// and both are 0 for a null lab. Example: at 10 points per day with queue [A with 15 left,
        /// this with 7 left], self is ceil(0.7) = 1 and queue is ceil(2.2) = 3.
        /// </summary>
        public static ResearchCompleteEstimation GetRemainingDaysEstimation(Entity research, Entity scienceLab)
        {
            if (scienceLab == Entity.Null)
            {
                return new ResearchCompleteEstimation { RemainingDaysInQueue = 0, RemainingDaysSelf = 0 };
            }

            INativeList<QueuedResearch> queue = GetQueue(scienceLab);
            int per_day_points = GetProducedTechPoints(scienceLab);

            int remaining = 0;

            ResearchCompleteEstimation estimation =
                new ResearchCompleteEstimation { RemainingDaysInQueue = 0, RemainingDaysSelf = 0 };

            if (TryGetProgress(research, out ResearchProgressComponent progress))
            {
                estimation.RemainingDaysSelf = per_day_points > 0 ? Mathf.CeilToInt((float)progress.Remaining / per_day_points) : -1;
            }

            for (int i = 0; i < queue.Length; i++)
            {
                Entity value = queue[i].Value;

                int remainingingPointsOfResearchToQueue = 0;
                // Entries without progress add nothing to the sum.
                if (TryGetProgress(value, out progress))
                    remainingingPointsOfResearchToQueue = progress.Remaining;

                remaining += remainingingPointsOfResearchToQueue;

                if (value == research)
                    break;
            }

            estimation.RemainingDaysInQueue = per_day_points > 0 ? Mathf.CeilToInt((float)remaining / per_day_points) : -1;
            return estimation;
        }

        /// <summary>
        /// Spends the same mastery-adjusted amount that CheckRequiredMoney tested.
        /// </summary>
        private static void DeductRequiredMoney(ResearchConfig config, Entity building)
        {
            MoneyHelper.TrySpendMoney(GetResearchCost(config, building));
        }

        /// <summary>
        /// Removes each ResourceInput entry from the warehouse with its level, mirroring
        /// CheckRequiredResources.
        /// </summary>
        private static void DeductRequiredResources(ref DynamicBuffer<ResourceInput> buffer)
        {
            IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            for (int i = 0; i < buffer.Length; i++)
            {
                var itemId = buffer[i].Value;
                int quantity = buffer[i].Amount;
                int level = buffer[i].Level;
                storage.Remove(new ItemQuantity(itemId, quantity, level));
            }
        }
    }

    /// <summary>
    /// Holds day counts from GetRemainingDaysEstimation. Subtracting an int, such as days already
    /// passed, lowers both fields by the same amount and can take them below zero.
    /// </summary>
    public struct ResearchCompleteEstimation
    {
        public int RemainingDaysInQueue;
        public int RemainingDaysSelf;

        public static ResearchCompleteEstimation operator -(ResearchCompleteEstimation estimation, int value)
        {
            estimation.RemainingDaysInQueue -= value;
            estimation.RemainingDaysSelf -= value;
            return estimation;
        }
    }
}
