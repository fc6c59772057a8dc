/*
 * Empty tag component whose presence alone is what matters to queries.
 */
using Unity.Entities;

namespace Oblelin.Game.PrefabEntitySpawner;

public struct SparklesSpawnedComponent : IComponentData
{
}
