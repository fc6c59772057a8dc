/*
 * Places minimap markers for quest objectives and moves them each frame to the minimap positions
 * of their target objects. m_markers maps each objective to its markers, and each marker pairs a
 * pooled MinimapQuestMarkerUI with the scene object it follows. Markers come from UIPool on
 * creation and are stored back there when removed. Quest events add or remove markers, zone unload
 * returns all of them, and zone load and enable rebuild them from the tracked main quest.
 * LateUpdate moves live markers and discards those whose objective is inactive or whose target is
 * gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Quest;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;

namespace Oblelin.Game.UI
{
    public class MinimapQuestUI : MonoBehaviour
    {
        [SerializeField] private float m_edgeOffset = 10f;
        [SerializeField] private MinimapUI m_minimapUI;
        [SerializeField] private RectTransform m_container;
        [SerializeField] private MinimapQuestMarkerUI m_mainQuestMarkerPrefab;
        [SerializeField] private MinimapQuestMarkerUI m_secondaryQuestMarkerPrefab;

        /// <summary>
        /// Keys are objective data instances, and UpdateQuestMarkers treats any objective present
        /// here as already having markers.
        /// </summary>
        private Dictionary<QuestObjectiveData, List<Marker>>
            m_markers = new Dictionary<QuestObjectiveData, List<Marker>>();

        /// <summary>
        /// Reused buffer for markers to discard in LateUpdate, since a list cannot be changed while
        /// it is being enumerated. Keeping it as a field avoids an allocation each frame.
        /// </summary>
        List<Marker> removeCache = new List<Marker>(10);

        private struct Marker
        {
            public MinimapQuestMarkerUI MarkerUI;
            public GameObject Target;
        }

        /// <summary>
        /// Markers left from a previous enable are pooled and forgotten first. Quest and zone
        /// events that arrived while the listeners were removed may have made them stale, so the
        /// set is then rebuilt.
        /// </summary>
        private void OnEnable()
        {
            foreach (var (key, value) in m_markers)
            {
                foreach (var marker in value)
                {
                    UIPool.Instance.Store(marker.MarkerUI);
                }
            }

            m_markers.Clear();

            EventBus.AddListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestAdded);
            EventBus.AddListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
            EventBus.AddListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgressLevelChanged);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_STATUS_CHANGED,
                OnQuestObjectiveStatusChanged);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnloaded);

            UpdateQuestMarkers();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestAdded);
            EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
            EventBus.RemoveListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgressLevelChanged);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_STATUS_CHANGED,
                OnQuestObjectiveStatusChanged);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnloaded);
        }

        /// <summary>
        /// Returns every marker to the pool before the zone's objects go away; OnZoneLoaded then
        /// recreates them for the new zone.
        /// </summary>
        private void OnBeforeZoneUnloaded(Zone obj)
        {
            foreach (var (key, value) in m_markers)
            {
                foreach (var marker in value)
                {
                    UIPool.Instance.Store(marker.MarkerUI);
                }
            }

            m_markers.Clear();
        }

        private void OnZoneLoaded(Zone zone) => UpdateQuestMarkers();

        /// <summary>
        /// Removes the objective's markers, then refreshes in case the tracked quest now has
        /// another active objective.
        /// </summary>
        private void OnQuestObjectiveCompleted(QuestObjectiveData objectiveData)
        {
            RemoveMarkersForObjective(objectiveData);
            UpdateQuestMarkers();
        }

        private void OnQuestProgressLevelChanged(QuestData questData)
        {
            UpdateQuestMarkers();
        }

        /// <summary>
        /// Only clears markers; nothing is rebuilt here.
        /// </summary>
        private void OnQuestCompleted(QuestData quest)
        {
            foreach (var questObjectiveData in quest.AllQuestObjectives)
            {
                RemoveMarkersForObjective(questObjectiveData);
            }
        }

        private void OnQuestObjectiveStatusChanged(QuestObjectiveData questObjective)
        {
            UpdateQuestMarkers();
        }

        /// <summary>
        /// Creates markers for the new quest's current objectives without the IsActive and
        /// existing-key checks that UpdateQuestMarkers applies.
        /// </summary>
        private void OnQuestAdded(QuestData quest)
        {
            foreach (var questObjectiveData in quest.CurrentQuestObjectives)
            {
                CreateMarkersForObjective(questObjectiveData, quest.QuestCategory == QuestCategory.MainQuest);
            }
        }

        void RemoveMarkersForObjective(QuestObjectiveData questObjectiveData)
        {
            if (m_markers.TryGetValue(questObjectiveData, out var list))
            {
                foreach (var marker in list)
                {
                    UIPool.Instance.Store(marker.MarkerUI);
                }

                m_markers.Remove(questObjectiveData);
            }
        }

        /// <summary>
        /// Only the quest from GetTrackedMainQuest is considered, and each of its current
        /// objectives that is active and not yet a key gets markers. A null quest leaves the
        /// markers unchanged.
        /// </summary>
        void UpdateQuestMarkers()
        {
            QuestData quest = Singleton<QuestManager>.Instance.GetTrackedMainQuest();

            if (quest is not null)
            {
                foreach (var questObjectiveData in quest.CurrentQuestObjectives)
                {
                    if (!m_markers.ContainsKey(questObjectiveData) && questObjectiveData.IsActive())
                    {
                        CreateMarkersForObjective(questObjectiveData,
                            quest.QuestCategory == QuestCategory.MainQuest);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the objective's list before resolving targets, so the key stays present even
        /// when a target's object cannot be found and is logged and skipped. Main quests use
        /// m_mainQuestMarkerPrefab and others the secondary prefab, with each marker parented under
        /// m_container.
        /// </summary>
        void CreateMarkersForObjective(QuestObjectiveData questObjectiveData, bool mainQuest)
        {
            if (!m_markers.TryGetValue(questObjectiveData, out var list))
            {
                list = new List<Marker>();
                m_markers.Add(questObjectiveData, list);
            }

            var questMarkerTargets = questObjectiveData.QuestObjectiveConfig.GetQuestMarkerTargets();
            foreach (var questMarkerTarget in questMarkerTargets)
            {
                var uniqueId = questMarkerTarget.GetQuestMarkerTarget();
                if (uniqueId.TryGetGameObject(out var goTarget))
                {
                    var markerUI = UIPool.Instance.Get<MinimapQuestMarkerUI>(
                        mainQuest ? m_mainQuestMarkerPrefab : m_secondaryQuestMarkerPrefab, m_container);
                    markerUI.ShowBig(true);
                    var marker = new Marker()
                    {
                        MarkerUI = markerUI,
                        Target = goTarget,
                    };
                    list.Add(marker);
                }
                else
                {
                    Debug.LogError(
                        $"Could not find gameobject for {uniqueId}");
                }
            }
        }

        /// <summary>
        /// Runs after all Update calls, so markers follow targets moved in this frame. A marker is
        /// discarded when its objective is inactive or its target compares to null, which includes
        /// a destroyed Unity object. Otherwise the marker moves to the position from
        /// GetMinimapPosition with m_edgeOffset, and the returned flag picks ShowBig or ShowSmall.
        /// </summary>
        private void LateUpdate()
        {
            foreach (var item in m_markers)
            {
                bool completed = !item.Key.IsActive();

                removeCache.Clear();
                var markers = item.Value;
                foreach (var marker in markers)
                {
                    if (marker.Target == null || completed)
                    {
                        removeCache.Add(marker);
                    }
                    else
                    {
                        Vector3 pos =
                            m_minimapUI.GetMinimapPosition(marker.Target.transform.position, out var distanceInside,
                                true, m_edgeOffset);
                        marker.MarkerUI.RectTransform.position = pos;

                        if (distanceInside)
                        {
                            marker.MarkerUI.ShowBig(false);
                        }
                        else
                        {
                            marker.MarkerUI.ShowSmall(false);
                        }
                    }
                }

                foreach (var marker in removeCache)
                {
                    UIPool.Instance.Store(marker.MarkerUI);
                    markers.Remove(marker);
                }
            }
        }
    }
}
