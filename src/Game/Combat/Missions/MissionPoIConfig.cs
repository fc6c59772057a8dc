/*
 * Mission point of interest that stores only a database id. The Mission property looks that id up
 * in ObjectDatabase on each access instead of holding a direct reference.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Mission POI")]
    public class MissionPoIConfig : PointOfInterestConfig
    {
        [DatabaseId(ObjectType = typeof(MissionConfig))]
        [SerializeField]
        private ConfigId m_missionId;

        public MissionConfig Mission => ObjectDatabase.Instance.GetObject<MissionConfig>(m_missionId);
    }
}
