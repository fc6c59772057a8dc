/*
 * Completes a research once its progress reaches the requirement. OnUpdate waits until the current
 * value meets the required value. It then hands out mastery points, removes the research from its
 * facility's queue, swaps its in-progress components for a done marker and raises events.
 * DispatchMasteryPoints and RemoveFromQueue both run inside that completion step, and mastery
 * points go out before the queue changes. The queue is a buffer on the building entity, so after a
 * removal each entry still queued gets a state-changed broadcast.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Engine.GeneralECS.Runtime.Common;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Game.Character;

namespace Oblelin.Game.Research
{ 
    public partial class ResearchProgressSystem 
        : MainThreadSystemBase
    {
        private void RemoveFromQueue(Entity owner, Entity research)
        {
            DynamicBuffer<QueuedResearch> queue = EntityManager.GetBuffer<QueuedResearch>(owner);

            //Try to remove from queue
            for (int i = 0; i < queue.Length; i++)
            {
                Entity queuedResearch = queue[i].Value;
                if (research != queuedResearch)
                    continue;

                // Only the first matching entry is removed. The break also stops the loop from
                // indexing into a buffer whose later entries have just shifted down.
                queue.RemoveAt(i);
                break;
            }

            // Every entry still queued is broadcast again because removing an earlier entry may
            // have moved its position.
            for (int i = 0; i < queue.Length; i++)
            {
                ResearchConfig config = EntityManager.GetConfig<ResearchConfig>(queue[i].Value);
                EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, config);
            }
        }
        private void DispatchMasteryPoints(Entity building, ResearchConfig config)
        {
            // When a research is complete, dispatch mastery points to research masterty and staff
            Entity playerEntity = GetSingletonEntity<PlayerCharacterComponent>();
            var masteryType = NonCombatMasteryType.Research;
            // The research's point cost is reused as the mastery reward. For example, a 200-point
            // research gives 200 to the player and 200 to the staff. The int widens to float for
            // the event tuple.
            int masteryPoints = config.RequiredResearchPoints;
            // Give mastery points to the player
            EventBus.Broadcast<(Entity, NonCombatMasteryType, float)>(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, (playerEntity, masteryType, masteryPoints), playerEntity);
            // Give mastery points to the staff
            NonCombatMasteryHelper.DispatchMasteryPointsToStaff(building, masteryType, masteryPoints);
        }


        private void OnUpdate(Entity entity, ConfigComponent config, in ResearchProgressComponent researchProgress, in ResearchFacilityComponent parent)
        {
            // Unfinished research is left untouched. A required value of 0 or less completes on
            // the first update.
            if (researchProgress.Current < researchProgress.Required)
            {
                return;
            }

            Entity buildingEntity = parent.Value;

            ResearchConfig researchConfig = EntityManager.GetConfig<ResearchConfig>(entity);

            // Remove from queue in the given building
            DispatchMasteryPoints(buildingEntity, researchConfig);
            RemoveFromQueue(buildingEntity, entity);

            // destroy (remove) the research after it is done.
            EntityManager.RemoveComponent<Parent>(entity);
            EntityManager.RemoveComponent<ScheduledResearchComponent>(entity);
            // Without the progress component the entity no longer matches this method's
            // parameters, so completion happens once.
            EntityManager.RemoveComponent<ResearchProgressComponent>(entity);
            // Removing EntityUnlockedComponent and adding ResearchDoneComponent moves the entity
            // out of the unlocked query and into the researched query in ResearchSystemGroup.
            EntityManager.RemoveComponent<EntityUnlockedComponent>(entity);
            EntityManager.AddComponent<ResearchDoneComponent>(entity);
            
            // dispatch local event
            EventBus.Dispatch<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, researchConfig);

            // dispatch global event so the UI can refresh
            EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, researchConfig);
        }
    }
}
