/*
 * Empty tag; BuildingActivationSystem passes disconnected buildings lacking it to
 * DeactivateBuilding.
 */
using Unity.Entities;

namespace Oblelin.Game.Building;

public struct BuildingInactiveComponent : IComponentData
{
}
