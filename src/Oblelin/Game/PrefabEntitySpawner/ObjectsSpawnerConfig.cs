/*
 * Database asset, created from the Unity asset menu, holding an editable list of spawn points; the
 * getter returns the live list, so edits change the asset's data.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
    [CreateAssetMenu(fileName = "ObjectsSpawnerConfig", menuName = "Oblelin/Config/ObjectsSpawner")]
    public class ObjectsSpawnerConfig : DatabaseObject
    {
        [SerializeField] 
        private List<PrefabEntitySpawnPoint> m_spawnPoints = new List<PrefabEntitySpawnPoint>();

        public List<PrefabEntitySpawnPoint> SpawnPoints => m_spawnPoints;
    }
}
