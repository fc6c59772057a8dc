/*
 * Empty tag component; it holds no data and only marks entities.
 */
using Unity.Entities;

namespace Oblelin.Game.PrefabEntitySpawner;

public struct SparkleCleanUpComponent : IComponentData
{
}
