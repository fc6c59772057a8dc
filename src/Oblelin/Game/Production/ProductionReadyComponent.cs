/*
 * Empty tag component; it holds no fields and only marks entities.
 */
using Unity.Entities;

namespace Oblelin.Game.Production;

public struct ProductionReadyComponent : IComponentData
{
}
