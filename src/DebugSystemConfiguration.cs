/*
 * Editor-configured asset that lists which debug visualization types are switched on. It answers
 * lookups by type through a dictionary built from that list on the first query.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct DebugVisualizationData
{
    [SerializeField] DebugVisualizationType m_debugVisualizationType;
    [SerializeField] bool m_isActive;

    public DebugVisualizationType GetDebugVisualizationType()
    {
        return m_debugVisualizationType;
    }

    public bool IsActive()
    {
        return m_isActive;
    }
}

[CreateAssetMenu(menuName = "Oblelin/Config/Debug/Debug System Configuration")]
public class DebugSystemConfiguration : SingletonScriptableObject<DebugSystemConfiguration>
{
    [SerializeField] bool m_isOverUIElementActive;
    [SerializeField] List<DebugVisualizationData> m_debugVisualizationData = new List<DebugVisualizationData>();

    /// <summary>
    /// Runtime-only lookup, filled lazily from m_debugVisualizationData. An empty map is the signal
    /// to build it.
    /// </summary>
    Dictionary<DebugVisualizationType, bool> m_debugVisualizationMap = new Dictionary<DebugVisualizationType, bool>();

    public bool IsOverUIElementActive() => m_isOverUIElementActive;

    public bool IsDebugVisualizationActive(DebugVisualizationType debugVisualizationType)
    {
        if (m_debugVisualizationMap.Count == 0)
        {
            CreateDebugVisualizationMap();
        }

        // If the type is absent from the serialized list, the indexer throws KeyNotFoundException.
        return m_debugVisualizationMap[debugVisualizationType];
    }

    void CreateDebugVisualizationMap()
    {
        for (int i = 0; i < m_debugVisualizationData.Count; i++)
        {
            // Add throws ArgumentException if the list names the same type twice.
            m_debugVisualizationMap.Add(m_debugVisualizationData[i].GetDebugVisualizationType(), m_debugVisualizationData[i].IsActive());
        }
    }
}
