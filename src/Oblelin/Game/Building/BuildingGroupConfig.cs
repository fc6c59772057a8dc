/*
 * Database asset that groups building configs under a group type with shared display info.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Building
{
    [CreateAssetMenu(fileName = "BuildingGroupConfig", menuName = "Oblelin/Config/Building Group")]
    public class BuildingGroupConfig : DatabaseObject
    {
        [SerializeField] private GeneralInfo m_generalInfo;
        [SerializeField] private BuildingGroupType m_groupType;
        [SerializeField] private List<BuildingConfig> m_buildings;
        
        public GeneralInfo GeneralInfo => m_generalInfo;
        public BuildingGroupType GroupType => m_groupType;
        /// <summary>
        /// Returns the serialized list itself, so changes made through it alter the asset's list.
        /// </summary>
        public List<BuildingConfig> Buildings => m_buildings;
    }
}
