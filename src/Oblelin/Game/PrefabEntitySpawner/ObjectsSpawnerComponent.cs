/*
 * Zone component that holds an inspector-assigned ObjectsSpawnerConfig, the source of that zone's
 * spawn points.
 */
using System;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
    [Serializable]
    public class ObjectsSpawnerComponent : IZoneComponent
    {
        [SerializeField] 
        private ObjectsSpawnerConfig m_objectsSpawnerConfig;

        public ObjectsSpawnerConfig ObjectsSpawnerConfig=>m_objectsSpawnerConfig;
    }
}
