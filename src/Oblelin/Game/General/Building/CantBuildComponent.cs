/*
 * Empty ECS tag; marks an entity by presence and holds nothing.
 */
using Unity.Entities;

namespace Oblelin.Game.General.Building;

public struct CantBuildComponent : IComponentData
{
}
