/*
 * Database asset that lists a zone's resource spawn points, which can be created from the asset
 * menu and edited in the inspector. SpawnPoints returns the stored list itself, not a copy, so
 * changes made through it change the asset.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [CreateAssetMenu(fileName = nameof(ZoneResourcesConfig), menuName = "Oblelin/Config/ZoneResources")]
    public class ZoneResourcesConfig : DatabaseObject
    {
        #region Public Properties & Fields
        public List<ResourceSpawnPoint> SpawnPoints => m_spawnPoints;
        #endregion
        #region Private Properties & Fields
        
        [SerializeField]
        private List<ResourceSpawnPoint> m_spawnPoints = new List<ResourceSpawnPoint>();
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods
        #endregion
    }
}
