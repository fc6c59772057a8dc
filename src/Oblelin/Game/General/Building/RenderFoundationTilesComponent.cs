/*
 * Empty ECS component used purely as a presence marker.
 */
using Unity.Entities;

namespace Oblelin.Game.General.Building;

public struct RenderFoundationTilesComponent : IComponentData
{
}
