/*
 * Zone system that, when a zone loads, waits half a second and then clears the UI manager with
 * true as the argument. Unloading does nothing and completes at once.
 */
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class UIClearZoneSystem : ZoneSystem
    {
        public override async Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            await UITaskUtils.SecondsDelay(0.5f);
            await UIManager.Instance.Clear(true);
        }

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
    }
}
