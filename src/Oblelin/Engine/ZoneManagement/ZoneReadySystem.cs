/*
 * Holds zone loading until the zone is ready: OnLoad awaits the tasks in AwaitablesZoneParameter,
 * then both navmesh updaters, then waits until no entity anywhere is spawning.
 */
using System.Threading.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Character;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Engine.ZoneManagement
{
    public class ZoneReadySystem : ZoneSystem
    {
        public override async Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            // Without that parameter it returns at once and skips the navmesh and spawning waits
            // too.
            if (!parameters.TryGet(out AwaitablesZoneParameter awaitables))
            {
                return;
            }

            await Task.WhenAll(awaitables.Tasks);
            // Only tasks already in the list are awaited, so systems that add to it need a lower
            // priority value; clearing the list keeps those tasks from being awaited again.
            awaitables.Tasks.Clear();

            await TaskUtils.WaitUntil(() => !NavMeshUpdater.IsBusy);
            await TaskUtils.WaitUntil(() => !ChunkNavMesh.IsBusy);

            var query = GeneralECS.Common.ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<SpawningComponent>());
            await TaskUtils.WaitUntil(() => query.CalculateEntityCount() == 0);
        }

        public override async Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            if (!parameters.TryGet(out AwaitablesZoneParameter awaitables))
            {
                return;
            }
            
            await Task.WhenAll(awaitables.Tasks);
            awaitables.Tasks.Clear();
        }
    }
}
