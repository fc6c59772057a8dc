/*
 * Designer-authored data for one add-on slot on a building: where the slot sits relative to the
 * building, and which add-on configs may fill it, with the first entry used as the default.
 */
using UnityEngine;
using Oblelin.Engine.Database;


namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    [CreateAssetMenu(fileName = "BuildingAddOnSlotConfig", menuName = "Oblelin/Config/BuildingAddOnSlot")]
    public class BuildingAddOnSlotConfig : DatabaseObject
    {
        [SerializeField] private Vector3 m_localPosition;
        [SerializeField] private Quaternion m_localRotation;

        [SerializeField] private BuildingAddOnConfig[] m_availableAddOnList;


        public Vector3 LocalPosition => m_localPosition;
        public Quaternion LocalRotation => m_localRotation;
        
        public BuildingAddOnConfig[] AvailableAddOnList => m_availableAddOnList;
        
        /// <summary>
        /// The available list must hold at least one entry, or indexing it here throws.
        /// </summary>
        public BuildingAddOnConfig DefaultAddOn => m_availableAddOnList[0];
    }
}
