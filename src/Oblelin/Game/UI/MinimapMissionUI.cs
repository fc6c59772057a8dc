/*
 * Keeps minimap markers in step with the active mission's objectives. Markers come from the UI
 * pool and are grouped in a dictionary keyed by objective data. Mission events add markers when an
 * objective starts, remove one when a sub-objective reports a target id, and return all of an
 * objective's markers when it ends. Zone load rebuilds everything from the mission state, and zone
 * unload clears it. Escort objectives get one marker plus the escort panel, multiple-defense
 * objectives use their own panel, and other objectives mark each uncompleted target. LateUpdate
 * drops markers whose target is gone and places the rest on the minimap, clamped to its edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Geometry;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.UI
{
    public class MinimapMissionUI : MonoBehaviour
    {
        /// <summary>
        /// Pairs a pooled marker with its target id and two closures built in CreateMarker, so
        /// LateUpdate polls existence and position the same way for GameObject and entity targets.
        /// </summary>
        private struct Marker
        {
            public UniqueId TargetId;
            public MinimapQuestMarkerUI MarkerUI;
            public Func<bool> IsDestroyed;
            public Func<Vector3> GetTargetPosition;
        }

        [SerializeField] private MinimapUI m_minimapUI = default;
        [SerializeField] private RectTransform m_container = default;
        
        [SerializeField] private MinimapQuestMarkerUI m_minimapObjectiveMarker = default;
        [SerializeField] private MinimapQuestMarkerUI m_minimapObjectiveMarkerSecondary = default;
        [SerializeField] private MinimapEscortObjectiveUI m_escortObjectiveUI = default;
        [SerializeField] private MinimapMultipleDefenseUI m_multiDefenseUI = default;

        [SerializeField] private float m_edgeOffset = 10;

        /// <summary>
        /// One marker list per objective; a key can map to an empty list, as multiple-defense
        /// objectives always do and escort objectives do when their waypoint cannot be resolved.
        /// </summary>
        private Dictionary<MissionObjectiveData, List<Marker>> m_markers = new Dictionary<MissionObjectiveData, List<Marker>>();

        private void OnEnable()
        {
            m_escortObjectiveUI.gameObject.SetActive(false);
            
            // Rebuild before subscribing so objectives that started while this component was
            // disabled still get markers.
            UpdateObjectives(Singleton<ZoneManager>.Instance.CurrentZone);
            
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED, OnObjectiveStarted);
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.AddListener<(MissionObjectiveEventData data, UniqueId id)>(MissionObjectiveEvents.SUB_OBJECTIVE_UPDATE, OnSubObjectiveCompleted);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, UpdateObjectives);
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED, OnObjectiveStarted);
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.RemoveListener<(MissionObjectiveEventData data, UniqueId id)>(MissionObjectiveEvents.SUB_OBJECTIVE_UPDATE, OnSubObjectiveCompleted);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, UpdateObjectives);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);
        }

        private void OnZoneUnloaded(Zone obj)
        {
            ClearMarkers();
        }

        /// <summary>
        /// Each marker is stored back in the pool before the dictionary is emptied, so no pooled
        /// object is left orphaned.
        /// </summary>
        private void ClearMarkers()
        {
            foreach (KeyValuePair<MissionObjectiveData, List<Marker>> marker in m_markers)
            {
                foreach (var m in marker.Value)
                {
                    MonoSingleton<UIPool>.Instance.Store(m.MarkerUI, forceStopAnimation: true);
                }
            }
            
            m_escortObjectiveUI.gameObject.SetActive(false);

            m_markers.Clear();
        }

        /// <summary>
        /// Removes only markers whose target matches the reported id; the objective's entry stays
        /// so its other markers keep updating, and an unknown objective is ignored.
        /// </summary>
        private void OnSubObjectiveCompleted((MissionObjectiveEventData data, UniqueId id) evt)
        {
            if (m_markers.TryGetValue(evt.data.Data, out var allMarker))
            {
                // Walks backwards so RemoveAt never shifts an unchecked element: with ids A, B, A
                // and A reported, index 2 is removed, then index 0.
                for (var i = allMarker.Count - 1; i >= 0; --i)
                {
                    var m = allMarker[i];
                    if (m.TargetId == evt.id)
                    {
                        MonoSingleton<UIPool>.Instance.Store(m.MarkerUI, forceStopAnimation: true);
                        allMarker.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// The zone argument is not read; the mission state alone decides which markers are
        /// rebuilt.
        /// </summary>
        private void UpdateObjectives(Zone currentZone)
        {
            ClearMarkers();

            var activeObjectives = Singleton<GameData>.Instance.MissionState.ActiveMission?.ActiveObjectives;

            if (activeObjectives != null)
            {
                foreach (var objective in activeObjectives)
                {
                    // Active objectives go through the same path as a live start event, so markers
                    // are built identically either way.
                    OnObjectiveStarted(new MissionObjectiveEventData(objective.MissionObjectiveData, objective.ConfigNode));
                }
            }
        }

        private void OnObjectiveOver(MissionObjectiveEventData eventData)
        {
            if (eventData.Data is EscortObjectiveData)
            {
                m_escortObjectiveUI.gameObject.SetActive(false);
            }
            else if (eventData.Data is MultipleDefenseMissionObjectiveData)
            {
                m_multiDefenseUI.gameObject.SetActive(false);
            }

            if (m_markers.TryGetValue(eventData.Data, out var markers))
            {
                foreach (var marker in markers)
                {
                    MonoSingleton<UIPool>.Instance.Store(marker.MarkerUI, forceStopAnimation: true);
                }

                m_markers.Remove(eventData.Data);
            }
        }
        
        /// <summary>
        /// An objective that already has an entry keeps that one list, which is emptied and
        /// refilled rather than a second entry being added.
        /// </summary>
        private void OnObjectiveStarted(MissionObjectiveEventData eventData)
        {
            if (!m_markers.TryGetValue(eventData.Data, out var markers))
            {
                markers = new List<Marker>();
                m_markers.Add(eventData.Data, markers);
            }

            markers.Clear();
            
            MissionObjectiveData data = eventData.Data;
            // Optional objectives use the secondary prefab, and every marker of this objective
            // shares that choice.
            var markerPrefab = eventData.Node.Value.Optional ? m_minimapObjectiveMarkerSecondary : m_minimapObjectiveMarker;
            if (data is EscortObjectiveData escortObjectiveData)
            {
                // Escort data is expected to arrive with an escort config; any other config type
                // makes the cast throw.
                var escortConfig = (EscortObjectiveConfig)eventData.Node.Value;
                // Only the final waypoint is marked: with four waypoints this reads index 3.
                var lastWaypoint = escortConfig.Waypoints[escortConfig.Waypoints.Length - 1];
                if (CreateMarker(lastWaypoint.Point, markerPrefab, out var marker))
                {
                    markers.Add(marker);
                }

                // zoneComponent is passed on to the escort panel even when the lookup fails.
                Singleton<ZoneManager>.Instance.CurrentZone.TryGetComponent<MinimapZoneComponent>(out var zoneComponent);
                
                m_escortObjectiveUI.gameObject.SetActive(true);
                m_escortObjectiveUI.Setup(escortObjectiveData, escortConfig, zoneComponent);
            }
            else if (data is MultipleDefenseMissionObjectiveData mddata)
            {
                var mdconfig = (MultipleDefenseMissionObjectiveConfig)eventData.Node.Value;
                m_multiDefenseUI.gameObject.SetActive(true);
                m_multiDefenseUI.Setup(mddata, mdconfig);
            }
            else
            {
                // Completed targets and targets not found in the current zone get no marker, so
                // the list can be shorter than TargetIds.
                foreach (var target in data.TargetIds)
                {
                    if (data.CompletedIds.Contains(target))
                        continue;
                
                    if (CreateMarker(target, markerPrefab, out var marker))
                    {
                        markers.Add(marker);
                    }
                }
            }
        }
        
        /// <summary>
        /// Tries the target as a GameObject first, then as an entity in the current zone, and
        /// returns false with a default marker if neither works; a pooled marker is taken only
        /// after the target is found.
        /// </summary>
        private bool CreateMarker(UniqueId target, MinimapQuestMarkerUI prefab, out Marker marker)
        {
            if (target.TryGetGameObject(out var gameObject))
            {
                var markerUI = MonoSingleton<UIPool>.Instance.Get(prefab, m_container);
                
                // The null check uses Unity's overloaded equality, so it becomes true once the
                // GameObject is destroyed.
                marker = new Marker
                {
                    TargetId = target,
                    IsDestroyed = () => gameObject == null,
                    GetTargetPosition = () => gameObject.transform.position,
                    MarkerUI = markerUI
                };
                
                return true;
            }

            // Entities whose shared zone differs from the current zone are not marked.
            if (target.TryGetEntity(out var entity) && ECS.GetShared<ZoneComponent>(entity).Zone == Singleton<ZoneManager>.Instance.CurrentZone.Id)
            {
                var markerUI = MonoSingleton<UIPool>.Instance.Get(prefab, m_container);
                
                // The entity counts as destroyed once it no longer exists or has lost its
                // Translation, the component GetTargetPosition reads.
                marker = new Marker
                {
                    TargetId = target,
                    IsDestroyed = () => !ECS.Exists(entity) || !ECS.Has<Translation>(entity),
                    GetTargetPosition = () => ECS.Get<Translation>(entity).Value,
                    MarkerUI = markerUI
                };
                
                return true;
            }

            marker = default;
            return false;
        }

        private void LateUpdate()
        {
            foreach (KeyValuePair<MissionObjectiveData, List<Marker>> marker in m_markers)
            {
                var objectives = marker.Value;
                for (var i = 0; i < objectives.Count; i++)
                {
                    var m = objectives[i];
                    
                    if (m.IsDestroyed())
                    {
                        MonoSingleton<UIPool>.Instance.Store(m.MarkerUI, forceStopAnimation: true);
                        objectives.RemoveAt(i);
                        // Steps back so the element shifted into slot i is checked next: removing
                        // index 2 of 5 means the old index 3 is read at i = 2.
                        --i;

                        continue;
                    }

                    var minimapPosition = m_minimapUI.GetMinimapPosition(m.GetTargetPosition(), out var snappedOnMapBorder, clampPosition: true, m_edgeOffset);
                    m.MarkerUI.RectTransform.position = minimapPosition;

                    // Markers pushed onto the map border show big and markers inside the map show
                    // small; both calls dispatch only on a state change, so calling them every
                    // frame does not restart the transition.
                    if (snappedOnMapBorder)
                    {
                        m.MarkerUI.ShowBig(instant: false);
                    }
                    else
                    {
                        m.MarkerUI.ShowSmall(instant: false);
                    }
                }
            }
        }
    }
}
