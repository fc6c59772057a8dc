/*
 * Starts the mission when a zone loads. If the loading parameters include a MissionZoneParameter,
 * OnLoad awaits MissionLogic.Init with its values; otherwise it does nothing. Unloading does no
 * mission work.
 */
using System.Threading.Tasks;
using Oblelin.Engine.Assets;
using Oblelin.Engine.ZoneManagement;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionZoneSystem : ZoneSystem
    {
        public override async Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            if (parameters.TryGet(out MissionZoneParameter missionZoneParameter))
            {
                await MissionLogic.Instance.Init(missionZoneParameter.Config, missionZoneParameter.TargetObjective, missionZoneParameter.PoI);
            }
        }

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
    }
}
