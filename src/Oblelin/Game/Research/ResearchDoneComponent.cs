/*
 * Empty tag component; its presence on an entity is all it records.
 */
using Unity.Entities;

namespace Oblelin.Game.Research;

public struct ResearchDoneComponent : IComponentData
{
}
