/*
 * Empty tag component; it only marks entities and stores no values.
 */
using Unity.Entities;

namespace Oblelin.Game.Research;

public struct ResearchComponent : IComponentData
{
}
