/*
 * Point of interest config that references a DilemmaMissionConfig set in the inspector and exposes
 * it as MissionConfig.
 */
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Dilemma Mission POI")]
    public class DilemmaMissionPOIConfig : PointOfInterestConfig
    {
        [SerializeField]
        private DilemmaMissionConfig m_dilemmaMissionConfig;
        
        public DilemmaMissionConfig MissionConfig => m_dilemmaMissionConfig;
    }
}
