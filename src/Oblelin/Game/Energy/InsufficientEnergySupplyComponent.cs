/*
 * Empty ECS tag; an entity is flagged simply by having it.
 */
using Unity.Entities;

namespace Oblelin.Game.Energy;

public struct InsufficientEnergySupplyComponent : IComponentData
{
}
