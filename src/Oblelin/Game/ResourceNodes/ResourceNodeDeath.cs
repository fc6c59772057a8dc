/*
 * Resource node lifecycle data: spawner entries with an amount, despawn requests, growth progress,
 * a respawn countdown, and spawn entries chosen by config id with a chance.
 */
using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using System;

namespace Oblelin.Game.ResourceNodes
{
    [Serializable]
    public struct ResourceSpawnerData
    {
        public ResourceNodeConfig Config;
        public int Amount;
    }

    public struct ResourceDespawnComponent : IComponentData
    {
        public bool ToStump;
    }

    /// <summary>
    /// The data to represent the process of the source growing over time.
    /// </summary>
    public struct ResourceGrowingComponent : IComponentData
    {
        public int ElapsedTime;
        public int TimeToGrow;
    }

    public struct ResourceNodeRespawnComponent : IComponentData
    {
        public int CountDownTurn;
    }

    public struct SpawnItem
    {
        [DatabaseId(ObjectType =typeof(ResourceNodeConfig))]
        public ConfigId ConfigId;
        /// <summary>
        /// Range limits the inspector value to between 0 and 1.
        /// </summary>
        [UnityEngine.Range(0f,1f)]
        public float SpawnChance;
    }
}
