/*
 * Empty ECS tag with no fields; only its presence is read.
 */
using Unity.Entities;

namespace Oblelin.Game.Building;

public struct DispatchInactiveComponent : IComponentData
{
}
