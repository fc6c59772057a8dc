/*
 * Turns zone loading and unloading into notifications. OnLoad dispatches ON_BEFORE_SPAWN_ENTITIES
 * on the event bus and then raises Loaded, while OnUnload raises Unloaded. Each runs as a task on
 * UnityTaskScheduler and returns that task to the caller.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Engine.Tasks;
using Oblelin.Engine.ZoneManagement;
using Unity.Entities;
using Unity.Jobs;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    public class SpawnEntityZoneSystem : ZoneSystem
    {
        public static event Action<Zone> Loaded;

        public override Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.Factory.StartNew(() =>
            {
                // Handler exceptions are logged instead of faulting the returned task, so it
                // completes normally; a throw in the dispatch also skips Loaded.
                try
                {
                    EventBus.Dispatch(ZoneEvents.ON_BEFORE_SPAWN_ENTITIES, zone);
                    Loaded?.Invoke(zone);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }, default, TaskCreationOptions.PreferFairness, UnityTaskSync.UnityTaskScheduler);
        }

        public static event Action<Zone> Unloaded;

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    Unloaded?.Invoke(zone);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }, default, TaskCreationOptions.PreferFairness, UnityTaskSync.UnityTaskScheduler);
        }
    }
}
