/*
 * Empty tag component; an entity is selected only by carrying it.
 */
using Unity.Entities;

namespace Oblelin.Game.PrefabEntitySpawner;

public struct SparkleComponent : IComponentData
{
}
