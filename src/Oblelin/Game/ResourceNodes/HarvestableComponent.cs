/*
 * Empty tag component with no fields; it serves only as a marker.
 */
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes;

public struct HarvestableComponent : IComponentData
{
}
