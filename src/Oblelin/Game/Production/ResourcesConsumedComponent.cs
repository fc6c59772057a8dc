/*
 * Empty tag component; it marks entities and records nothing else.
 */
using Unity.Entities;

namespace Oblelin.Game.Production;

public struct ResourcesConsumedComponent : IComponentData
{
}
