/*
 * Runs its zone systems first inside SimulationSystemGroup.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    [UpdateInGroup(typeof(SimulationSystemGroup), OrderFirst = true)]
    public class CurrentZoneSystemGroup : BaseCurrentZoneSystemGroup
    {
    }
}
