/*
 * Counts down missions under way and finishes them by swapping the on-going component for a
 * finished one, which collect and cancel then look for.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Game.CrewExpedition;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

public partial class CrewExpeditionSystem
{
    /// <summary>
    /// A day passes for every mission under way. One whose days run out rolls its result against
    /// its chance of success and then waits, finished, to be collected.
    /// </summary>
    void UpdateOngoingMissions()
    {
        var query = GetEntityQuery(ComponentType.ReadOnly<CrewExpeditionTagComponent>(),
            ComponentType.ReadWrite<CrewExpeditionOnGoingComponent>());
        // The array is a copy, so adding and removing components inside the loop does not disturb
        // it.
        var missions = query.ToEntityArray(Allocator.Temp);

        foreach (var mission in missions)
        {
            var onGoing = EntityManager.GetComponentData<CrewExpeditionOnGoingComponent>(mission);
            // Days left 3 goes to 2, then 1; the update that sees 1 (or 0) finishes the mission.
            if (onGoing.DaysLeft > 1)
            {
                // The component is a struct copy, so the decrement only counts once written back.
                onGoing.DaysLeft--;
                EntityManager.SetComponentData(mission, onGoing);
                continue;
            }

            // A chance of 0 never succeeds; 0.7 succeeds about seven times in ten.
            var isSuccess = Random.value < onGoing.WinningPossibility;
            EntityManager.RemoveComponent<CrewExpeditionOnGoingComponent>(mission);
            EntityManager.AddComponentData(mission, new CrewExpeditionFinishedComponent { IsSuccess = isSuccess });
            EventBus.Dispatch(CrewExpeditionEvents.EXPEDITION_COMPLETED, isSuccess);
        }

        missions.Dispose();
    }

    public void CancelCrewExpeditionMission(Entity missionEntity)
    {
        RecallCrewExpeditionMission(missionEntity);
    }

    public void CollectCrewExpeditionMission(Entity missionEntity)
    {
        CollectMissionReward(missionEntity);
    }
}
