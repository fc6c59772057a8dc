/*
 * For entities that have lost BuildingComponent but still carry JobSlotData, releases each
 * assigned companion: it drops the companion's building assignment, gives it a JobNeedComponent
 * and announces the cleanup. It then queues removal of the job slot buffer.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Visitor.Needs;
using Unity.Burst;
using Unity.Entities;
using UnityEngine;

namespace Game.General.Scripts.Building
{
    public class JobSlotDataCleanupSystem : MainThreadSystemBase
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities.WithNone<BuildingComponent>().WithoutBurst().ForEach((Entity entity, ref DynamicBuffer<JobSlotData> jobSlotBuffer) =>
            {
                for (int i = 0; i < jobSlotBuffer.Length; i++)
                {
                    var companionEntity = jobSlotBuffer[i].CompanionEntity;
                    // Empty slots hold Entity.Null and are skipped.
                    if (companionEntity != Entity.Null)
                    {
                        ecb.RemoveComponent<CompanionBuildingAssigningComponent>(companionEntity);
                        ecb.AddComponent<JobNeedComponent>(companionEntity);

                        // Dispatched immediately, while the command buffer's component changes are
                        // still pending.
                        EventBus.Dispatch(BuildingEvents.BEFORE_COMPANION_JOB_CLEANUP, companionEntity);
                    }
                }       
                ecb.RemoveComponent<JobSlotData>(entity);
            }).Run();
        }
    }
}
