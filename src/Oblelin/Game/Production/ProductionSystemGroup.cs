/*
 * Gathers the production systems so that they update inside the simulation group.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public class ProductionSystemGroup : ComponentSystemGroup
    {
    }
}
