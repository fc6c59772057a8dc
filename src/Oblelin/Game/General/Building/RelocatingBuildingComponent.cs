/*
 * Empty ECS tag with no data; only its presence matters.
 */
using Unity.Entities;

namespace Oblelin.Game.General.Building;

public struct RelocatingBuildingComponent : IComponentData
{
}
