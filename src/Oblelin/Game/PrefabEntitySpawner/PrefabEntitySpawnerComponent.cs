/*
 * Data for spawning prefab entities: a shared biome config id, a pending sparkle position, and
 * inspector spawn entries with a chance.
 */
using Oblelin.Engine.Database;
using Sirenix.OdinInspector;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
    /// <summary>
    /// As shared component data, entities with equal ConfigId values are grouped into the same
    /// chunks.
    /// </summary>
    public struct PrefabEntityBiomeComponent : ISharedComponentData
    {
        public ConfigId ConfigId;
    }

    public struct InitSparkleComponent : IComponentData
    {
        public float3 Position;
    }

    [System.Serializable]
    public struct PrefabEntitySpawnItem
    {
        [DatabaseId(ObjectType = typeof(global::Engine.GeneralECS.Runtime.Common.PrefabEntityConfig))]
        public ConfigId ConfigId;
        /// <summary>
        /// Range limits the inspector value to between 0 and 1.
        /// </summary>
        [Range(0f, 1f)]
        public float SpawnChance;
    }
}
