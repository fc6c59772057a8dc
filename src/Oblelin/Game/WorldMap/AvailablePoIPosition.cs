/*
 * Serialized data for one candidate spot on the map: its position, plus masks for the
 * point-of-interest types and mission types it accepts, which the generator checks.
 */
namespace Oblelin.Game.WorldMap
{
    using System;
    using Game.Combat.Missions;
    using UnityEngine;

    [Serializable]
    public struct AvailablePoIPosition
    {
        public Vector2 Position;

        [SerializeField]
        private MissionTypeMask m_maskValue;

        public MissionTypeMask Mask => m_maskValue;

        public PointOfInterestTypeMask POIMask;

        private bool m_showMissionTypes => POIMask.Contains(PointOfInterestType.Mission);
    }
}
