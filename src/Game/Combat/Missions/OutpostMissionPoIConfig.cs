/*
 * Outpost mission point of interest whose only data is a Zone set in the inspector, exposed
 * read-only.
 */
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/OutPost Mission POI")]
    public class OutPostMissionPOIConfig : PointOfInterestConfig
    {
        [SerializeField]
        private Zone m_zone;

        public Zone Zone => m_zone;
    }
}
