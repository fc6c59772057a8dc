/*
 * Empty ECS component serving as a marker with no data.
 */
using Unity.Entities;

namespace Oblelin.Game.Building.Farmhouse;

public struct FarmingProductionComponent : IComponentData
{
}
