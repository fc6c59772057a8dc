using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

// Handles the spawning and custom information assignment of markers at specified targets
public class DefaultQuestMarkerLogic : MonoBehaviour
{
    /// <summary>
    /// The marker may be created later than Setup, so the target id is kept for the retry in
    /// Update.
    /// </summary>
    private UniqueId m_questTargetID;
    private GameObject m_markerGameObject;
    private IReadOnlyList<QuestMarkerTarget> m_questMarkerTargets;
    private int m_questTargetIndex;
    private QuestObjectiveConfig m_questObjectiveConfig;
    
    internal void Setup(UniqueId questTargetID, IReadOnlyList<QuestMarkerTarget> questMarkerTargets, int questTargetIndex, QuestObjectiveConfig questObjectiveConfig)
    {
        m_questTargetID = questTargetID;
        m_questMarkerTargets = questMarkerTargets;
        m_questTargetIndex = questTargetIndex;
        m_questObjectiveConfig = questObjectiveConfig;
        
        if (m_questTargetID.TryGetGameObject(out GameObject questTarget))
        {
            CreateMarker(questTarget);
        }
    }

    /// <summary>
    /// Retries each frame until the target exists. After the marker is created this check stops it
    /// from making a second one.
    /// </summary>
    private void Update()
    {
        // If for whatever reason the marker was not created yet because it couldn't find the game object
        // it'll try again every frame until it creates one
        if (m_markerGameObject == null && m_questTargetID.TryGetGameObject(out GameObject questTarget))
        {
            CreateMarker(questTarget);
        }
    }

    /// <summary>
    /// The marker is parented to the target, not to this object, so it must be destroyed explicitly
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (m_markerGameObject != null)
        {
            Destroy(m_markerGameObject);
        }
    }
    
    // Spawns the marker prefab and specifies a series of custom attributes like image and position at the quest target
    private void CreateMarker(GameObject questTarget)
    {
        GameObject marker = Instantiate(SingletonScriptableObject<QuestSystemConfiguration>.Instance.QuestMarkerPrefab);
        
        if (marker != null && questTarget != null)
        {
            Vector3 markerPosition = questTarget.transform.position;
            // A small lift keeps the marker off the target's surface before the per-target offset
            // is added.
            markerPosition.y += 0.01f;
            
            markerPosition += m_questMarkerTargets[m_questTargetIndex].GetCustomQuestMarkerOffset();
            marker.transform.position = markerPosition;
            // World position is set before parenting, so the marker keeps that world position
            // under the target.
            marker.transform.parent = questTarget.transform;
            
            marker.transform.localRotation = Quaternion.identity;
            marker.transform.localScale = m_questMarkerTargets[m_questTargetIndex].GetCustomQuestMarkerSize();
            // The per-target size is multiplied by a scale that can vary per objective config.
            marker.transform.localScale *= m_questMarkerTargets[m_questTargetIndex].GetCustomQuestMarkerScale(m_questObjectiveConfig);
            
            m_markerGameObject = marker;
            
            // This logic object also moves onto the target so that it follows the target too.
            transform.SetPositionAndRotation(markerPosition, Quaternion.identity);
            transform.parent = questTarget.transform;
        }
    }
}
