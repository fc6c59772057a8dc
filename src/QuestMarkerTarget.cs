/*
 * Inspector-serialized settings for one quest marker: the UniqueId of its target and three
 * optional overrides. Each getter returns the override value only when its flag is set, otherwise
 * a default, Vector3.one for size and Vector3.zero for offset.
 */
using Oblelin.Engine;
using UnityEngine;

[System.Serializable]
public struct QuestMarkerTarget
{
    [SerializeField]
    private UniqueId m_questMarkerTarget;

    [SerializeField]
    private bool m_overrideMarkerSize;
    [SerializeField]
    private Vector3 m_customQuestMarkerSize;

    [SerializeField]
    private bool m_overrideMarkerScale;
    [SerializeField]
    private float m_customQuestMarkerScale;

    [SerializeField]
    private bool m_overrideMarkerOffset;
    [SerializeField]
    private Vector3 m_customQuestMarkerOffset;

    public UniqueId GetQuestMarkerTarget()
    {
        return m_questMarkerTarget;
    }

    public Vector3 GetCustomQuestMarkerSize()
    {
        if (!m_overrideMarkerSize)
            return Vector3.one;

        return m_customQuestMarkerSize;
    }

    /// <summary>
    /// Without an override, GoToZoneNode go-to objectives get scale 1 and all others use the global
    /// QuestMarkerScale from QuestSystemConfiguration.
    /// </summary>
    public float GetCustomQuestMarkerScale(QuestObjectiveConfig questObjectiveConfig)
    {
        if (m_overrideMarkerScale)
            return m_customQuestMarkerScale;

        // If is goto and gunna target node
        if (questObjectiveConfig is GoToQuestObjectiveConfig goToConfig && goToConfig.GoToQuestObjectiveType == GoToQuestObjectiveType.GoToZoneNode)
            return 1f;

        return SingletonScriptableObject<QuestSystemConfiguration>.Instance.QuestMarkerScale;
    }

    public Vector3 GetCustomQuestMarkerOffset()
    {
        if (!m_overrideMarkerOffset)
            return Vector3.zero;

        return m_customQuestMarkerOffset;
    }
}
