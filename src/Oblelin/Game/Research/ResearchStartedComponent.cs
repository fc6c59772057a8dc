/*
 * Empty tag component with no fields, used only as a marker.
 */
using Unity.Entities;

namespace Oblelin.Game.Research;

public struct ResearchStartedComponent : IComponentData
{
}
