/*
 * When a zone loads, this system dispatches ON_ZONE_DATA_SYSTEM with the zone and then runs
 * ActivationActionStateManager.Execute, all synchronously, before returning a completed task.
 * Unloading does nothing.
 */
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.SaveLoad;

namespace Oblelin.Game.ZoneManagement
{
    public class ZoneDataSystem : ZoneSystem
    {
        public override Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            EventBus.Dispatch(ZoneEvents.ON_ZONE_DATA_SYSTEM, zone);
            
            // Runs after the Dispatch call has returned.
            Singleton<ActivationActionStateManager>.Instance.Execute();
            return Task.CompletedTask;
        }

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
    }
}
