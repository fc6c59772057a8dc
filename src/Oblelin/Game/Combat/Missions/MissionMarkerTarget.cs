/*
 * Holds one serialized marker target and its optional overrides for marker size, scale and offset.
 * Each getter returns the custom value only when its override flag is set and otherwise a default.
 */
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [System.Serializable]
    public struct MissionMarkerTarget
    {
        [UnityEngine.SerializeField, Engine.Reference] private Oblelin.Engine.UniqueId m_missionMarkerTarget;
        [UnityEngine.SerializeField] private bool m_overrideMarkerSize;
        [UnityEngine.SerializeField] private Vector3 m_customMissionMarkerSize;
        [UnityEngine.SerializeField] private bool m_overrideMarkerScale;
        [UnityEngine.SerializeField] private float m_customMissionMarkerScale;
        [UnityEngine.SerializeField] private bool m_overrideMarkerOffset;
        [UnityEngine.SerializeField] private Vector3 m_customMissionMarkerOffset;

        public Oblelin.Engine.UniqueId GetMissionMarkerTarget()
        {
            return m_missionMarkerTarget;
        }

        public Vector3 GetCustomMissionMarkerSize()
        {
            // Without an override the size is Vector3.one.
            return m_overrideMarkerSize
                 ? m_customMissionMarkerSize
                 : Vector3.one;
        }

        public float GetCustomMissionMarkerScale(MissionObjectiveConfig missionObjectiveConfig)
        {
            // Without an override the scale is 1 for GoToPositionMissionObjectiveConfig and the
            // configured QuestMarkerScale for any other objective.
            return m_overrideMarkerScale
                 ? m_customMissionMarkerScale
                 : missionObjectiveConfig is GoToPositionMissionObjectiveConfig
                 ? 1 : Oblelin.Engine.SingletonScriptableObject<QuestSystemConfiguration>.Instance.QuestMarkerScale;
        }

        public Vector3 GetCustomMissionMarkerOffset()
        {
            // Without an override the offset is Vector3.zero.
            return m_overrideMarkerOffset ? m_customMissionMarkerOffset : Vector3.zero;
        }

    }
}
