/*
 * Generic base for minimap drawers that keep one marker widget per target in a ListView.
 * Subclasses supply the targets through Initialize or AddMarker and give each target's world
 * position. Each LateUpdate moves every marker to its minimap position clamped to the edge, shows
 * or hides it by zoom window, position validity and optional player distance, and scales it by a
 * zoom curve. Targets that IsValid rejects are removed after the loop.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(ListView))]
    public abstract class MinimapMarkerDrawer<TObject, TMarker> : UIWidget where TMarker : UIWidget
    {
        [SerializeField] private MinimapUI m_minimapUI;
        [SerializeField] private ListView m_markerContainer;
        [SerializeField] private TMarker m_markerPrefab;
        /// <summary>
        /// Markers are shown only while the normalized zoom lies within this and
        /// m_maxZoomVisibility, both ends included.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float m_minZoomVisibility = 0f;
        [SerializeField] private float m_edgeOffset = 10f;
        
        [SerializeField, Range(0f, 1f)] private float m_maxZoomVisibility = 1f;
        [SerializeField] private bool m_scaleIcon = true;
        [SerializeField] private AnimationCurve m_scaleCurve = new AnimationCurve();
        
        [SerializeField] private bool m_useMaxDistance;
        /// <summary>
        /// Used both as the hide threshold and as the divisor for the normalized distance passed to
        /// IPlayerDistanceMarker widgets.
        /// </summary>
        [SerializeField] private float m_maxShowDistance = 30f;

        private Dictionary<TObject, TMarker> m_markers = new Dictionary<TObject, TMarker>();
        private List<TObject> m_toRemove = new List<TObject>(10);

        protected abstract Vector3 GetTargetPosition(TObject target);

        /// <summary>
        /// Replaces all markers. A null filter accepts every target, and duplicate targets get only
        /// one marker because AddMarker checks the map.
        /// </summary>
        protected void Initialize(IEnumerable<TObject> targets, Func<TObject, bool> filter = null)
        {
            Clear();

            foreach (var target in targets)
            {
                if (filter == null || filter(target))
                {
                    AddMarker(target);
                }
            }
        }
        
        protected void Clear()
        {
            m_markerContainer.Clear();
            m_markers.Clear();
        }

        /// <summary>
        /// Returns the existing widget for a known target; otherwise it creates one, sets it up at
        /// once and shows it.
        /// </summary>
        protected TMarker AddMarker(TObject target)
        {
            TMarker instance;
            
            if (!m_markers.TryGetValue(target, out instance))
            {
                instance = m_markerContainer.Add(m_markerPrefab);
                m_markers.Add(target, instance);
                instance.ISetup(target, new SetupParameter
                {
                    Instant = true  
                });
                instance.Show();
            }

            return instance;
        }

        protected void RemoveMarker(TObject target)
        {
            TMarker instance;

            if (m_markers.TryGetValue(target, out instance))
            {
                m_markerContainer.Remove(instance);
                m_markers.Remove(target);
            }
        }

        private bool ShouldBeVisible()
        {
            float zoomLevel = m_minimapUI.NormalizedZoomLevel;
            return zoomLevel >= m_minZoomVisibility && zoomLevel <= m_maxZoomVisibility;
        }

        private float GetScaleFactor()
        {
            // Subtracts the minimum and divides by the maximum before evaluating the curve: zoom
            // 0.6, min 0.2, max 1 gives 0.4.
            var normalized = (m_minimapUI.NormalizedZoomLevel - m_minZoomVisibility) / m_maxZoomVisibility;
            return m_scaleCurve.Evaluate(normalized);
        }

        private void LateUpdate()
        {
            bool widgetShouldBeVisible = ShouldBeVisible();

            float scaleFactor = GetScaleFactor();
            
            m_toRemove.Clear();
            
            foreach (var (target, widget) in m_markers)
            {
                if (!IsValid(target))
                {
                    m_toRemove.Add(target);
                    continue;
                }
                
                var targetPosition = GetTargetPosition(target);
                // Clamps to the minimap edge inset by m_edgeOffset; the valid flag then feeds
                // visibility.
                var position = m_minimapUI.GetMinimapPosition(targetPosition, out var valid, true, m_edgeOffset);

                bool isVisible = widgetShouldBeVisible && valid;

                if (m_useMaxDistance)
                {
                    float distanceToPlayer = m_minimapUI.WorldDistanceToPlayer(targetPosition);
                    if (distanceToPlayer > m_maxShowDistance)
                    {
                        isVisible = false;
                    }

                    var distanceReceiver = widget as IPlayerDistanceMarker;
                    // For example, 15 units away with a 30 unit limit sends 0.5; values above 1
                    // mean the marker is beyond the limit and hidden.
                    distanceReceiver?.ReceiveDistanceToPlayer(distanceToPlayer / m_maxShowDistance);
                }

                // Show and Hide run only when the state changes, so they are not called again
                // every frame.
                if (isVisible && !widget.IsShowing)
                {
                    widget.Show();
                }
                else if (!isVisible && widget.IsShowing)
                {
                    widget.Hide();
                }

                // The position is updated even while the marker is hidden, so it is already in
                // place when it shows again.
                widget.transform.position = position;
                
                if (m_scaleIcon)
                {
                    widget.transform.localScale = Vector3.one * scaleFactor;
                }
            }

            foreach (var target in m_toRemove)
            {
                RemoveMarker(target);
            }
        }

        /// <summary>
        /// Default keeps every target; subclasses return false to have a marker removed in the next
        /// LateUpdate.
        /// </summary>
        protected virtual bool IsValid(TObject target)
        {
            return true;
        }

        public bool TryGet(TObject target, out TMarker instance)
        {
            return m_markers.TryGetValue(target, out instance);
        }
    }
}
