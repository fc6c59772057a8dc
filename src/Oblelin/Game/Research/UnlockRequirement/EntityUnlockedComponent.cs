/*
 * Empty tag component; it stores nothing beyond its own presence.
 */
using Unity.Entities;

namespace Oblelin.Game.Research.UnlockRequirement;

public struct EntityUnlockedComponent : IComponentData
{
}
