/*
 * When a zone loads, this system dispatches WAITING_PLAYER_SYSTEM with the zone. If the loading
 * parameters carry a WaitingForPlayerZoneParameter with a non-null Task, it then awaits that task,
 * so its OnLoad task does not complete before that one does. Unloading does nothing.
 */
#nullable enable

using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using System;
using System.Threading.Tasks;
using Game.UI;

namespace Oblelin.Game.ZoneManagement
{
    public class WaitingForPlayerSystem : ZoneSystem
    {
        public override async Task OnLoad(Zone? zone, ZoneLoadingParameters parameters)
        {
            EventBus.Dispatch(ZoneEvents.WAITING_PLAYER_SYSTEM, zone);
            
            if (parameters.TryGet(out WaitingForPlayerZoneParameter parameter) && parameter.Task != null)
            {
                await parameter.Task;
            }
        }

        public override Task OnUnload(Zone? zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
    }
}
