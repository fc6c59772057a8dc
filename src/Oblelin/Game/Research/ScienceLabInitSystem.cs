using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(BuildingInitSystem))]
    public partial class ScienceLabInitSystem : MainThreadSystemBase
    {
    }
}
