/*
 * Top-down minimap widget that scales a zone texture on a canvas and scrolls it to keep the player
 * centred. Enabling it sets up the current zone, and each zone load sets it up again: texture,
 * world rect, starting zoom, zoom buttons and player marker. A zone with no minimap component
 * hides the canvas. Zoom changes are tweened through SetZoom, which clamps the level so the canvas
 * always covers the container. Other minimap widgets use the public methods to turn world
 * positions into canvas positions, world positions or normalized rects. A world-map lock state
 * follows the repair state of derelict buildings.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.UI.WorldMap;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MinimapUI : UIWidget, IUICustomEventProvider
    {
        public enum AdditionalState
        {
            WorldMapLock = 1 << 20,
        }

        [SerializeField]
        private float m_zoomDuration;

        [SerializeField]
        private Ease m_zoomEase;
        
        [SerializeField]
        private float m_defaultZoom = 75;
        
        [SerializeField]
        private float m_minZoom = 1;
        
        [SerializeField]
        private float m_maxZoom = 10;

        [SerializeField]
        private float m_zoomInOutDelta = .1f;

        [SerializeField]
        private RectTransform m_minimapContainer;

        [SerializeField]
        private RectTransform m_minimapCanvas;

        [SerializeField]
        private RawImage m_minimapTexture;

        [SerializeField]
        private MinimapMarkerUI m_playerMarker;

        [SerializeField]
        private OblelinButton m_zoomInButton;

        [SerializeField]
        private OblelinButton m_zoomOutButton;

        private GameObject m_player;
        private float      m_zoomLevel;
        private Rect       m_zoneRect;

        private Tween m_zoomTween;

        /// <summary>
        /// Reaches 1 at m_minZoom. With min 1 and max 10, a level of 6 gives 1 - 5/10 = 0.5.
        /// </summary>
        public float NormalizedZoomLevel => 1 - (m_zoomLevel - m_minZoom) / m_maxZoom;

        public System.Type AdditionalEvents => typeof(AdditionalState);

        private void OnZoomOutButtonClicked()
        {
            m_zoomTween?.Kill();

            // The step grows with the zoom level. With level 5, min 1, max 10 and delta 0.1, d =
            // exp(0.04) ≈ 1.04, so the tween targets about 3.96.
            float d = Mathf.Exp((m_zoomLevel - m_minZoom) / m_maxZoom * m_zoomInOutDelta);
            // Any running zoom tween is killed first, so the new step is measured from the current
            // level and SetZoom still clamps the target.
            m_zoomTween = DOTween.To(() => m_zoomLevel, SetZoom, m_zoomLevel - d, m_zoomDuration)
                .SetEase(m_zoomEase);
        }

        private void OnZoomInButtonClicked()
        {
            m_zoomTween?.Kill();

            float d = Mathf.Exp((m_zoomLevel - m_minZoom) / m_maxZoom * m_zoomInOutDelta);
            m_zoomTween = DOTween.To(() =>  m_zoomLevel, SetZoom, m_zoomLevel + d, m_zoomDuration)
                .SetEase(m_zoomEase);
        }

        private void OnWorldMapButtonClicked()
        {
            // The world map cannot be opened while a repair is in progress, which matches the
            // WorldMapLock state shown on the widget.
            if (DerelictBuilding.IsRepairInProgress)
            {
                return;
            }
            
            UIManager.Instance.TryPush<WorldMapUI>(TransitionType.HideInstant, window =>
            {
                window.OnScreenOpen();
            });
        }

        private void OnEnable()
        {
            m_zoomInButton.OnClick.AddListener(OnZoomInButtonClicked);
            m_zoomOutButton.OnClick.AddListener(OnZoomOutButtonClicked);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Initialize);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, Clear);
            // Sets up for the zone that is already loaded, because its load event may have fired
            // before this listener was added.
            Initialize(ZoneManager.Instance.CurrentZone);
            EventBus.AddListener<bool>(DerelictBuildingEvents.RepairStateChanged, OnRepairStateChanged);
            // Pushes the current lock state now, because the repair event only reports later
            // changes.
            m_dispatcher.Dispatch(AdditionalState.WorldMapLock, DerelictBuilding.IsRepairInProgress, true);
        }

        private void OnDisable()
        {
            m_zoomInButton.OnClick.RemoveListener(OnZoomInButtonClicked);
            m_zoomOutButton.OnClick.RemoveListener(OnZoomOutButtonClicked);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Initialize);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, Clear);
            EventBus.RemoveListener<bool>(DerelictBuildingEvents.RepairStateChanged, OnRepairStateChanged);
        }

        private void Initialize(Zone currentZone)
        {
            m_player = GameData.Instance.Player;

            if (currentZone != null && 
                currentZone.TryGetComponent(out MinimapZoneComponent minimapZoneComponent))
            {
                m_minimapCanvas.gameObject.SetActive(true);
                m_minimapTexture.texture = minimapZoneComponent.MinimapTexture;
                m_zoneRect = minimapZoneComponent.WorldRect;
                
                // With anchors and pivot at the bottom-left, anchoredPosition becomes the canvas
                // corner's offset, which LateUpdate and GetRectPosition rely on.
                m_minimapCanvas.anchorMin = m_minimapCanvas.anchorMax = Vector2.zero;
                m_minimapCanvas.pivot = Vector2.zero;

                // The starting zoom fits m_defaultZoom world units across the container's shorter
                // side. A 300x200 container gives 200/75 ≈ 2.67, before clamping.
                float zoom = Mathf.Min(m_minimapContainer.rect.size.x, m_minimapContainer.rect.size.y) / m_defaultZoom;
                SetZoom(zoom);

                m_zoomInButton.gameObject.SetActive(!minimapZoneComponent.LockZoom);
                m_zoomOutButton.gameObject.SetActive(!minimapZoneComponent.LockZoom);

                // This assumes the player exists once a zone with a minimap component is loaded.
                m_playerMarker.Setup(m_player.transform);
                
                return;
            }
            
            m_minimapCanvas.gameObject.SetActive(false);
        }

        private void SetZoom(float zoomLevel)
        {
            // This is the smallest zoom at which the canvas covers the container on both axes. A
            // 200x100 container over a 1000x400 zone gives max(0.2, 0.25) = 0.25.
            float minZoom = Mathf.Max(
                m_minimapContainer.sizeDelta.x / m_zoneRect.width,
                m_minimapContainer.sizeDelta.y / m_zoneRect.height);

            // The lower bound is whichever is larger, the configured minimum or the cover minimum,
            // so the canvas never shrinks inside the container.
            zoomLevel = Mathf.Clamp(zoomLevel, Mathf.Max(m_minZoom, minZoom), m_maxZoom);
            m_zoomLevel = zoomLevel;
            // Canvas pixels equal world units times zoom, so a 1000x400 zone at zoom 2 gives a
            // 2000x800 canvas.
            var canvasSize = m_zoneRect.size * m_zoomLevel;
            m_minimapCanvas.sizeDelta = canvasSize;
        }

        private void OnRepairStateChanged(bool isInRepairingState)
        {
            m_dispatcher.Dispatch(AdditionalState.WorldMapLock, isInRepairingState, true);
        }

        private void Clear(Zone zone)
        {
            m_minimapCanvas.gameObject.SetActive(false);
        }

        private void LateUpdate()
        {
            if (m_minimapCanvas.gameObject.activeSelf && m_player != null)
            {
                var center = m_minimapContainer.sizeDelta / 2;
                
                // Offset that would put the player at the container's centre.
                var position = WorldToRectPosition(m_player.transform.position) - center;
                // The clamp stops the map edges from scrolling past the container edges, so the
                // player drifts off centre near the zone borders.
                position.x = Mathf.Clamp(position.x, 0, m_minimapCanvas.sizeDelta.x - m_minimapContainer.sizeDelta.x);
                position.y = Mathf.Clamp(position.y, 0, m_minimapCanvas.sizeDelta.y - m_minimapContainer.sizeDelta.y);
                
                // Negated because moving the canvas left and down brings later parts of the map
                // into view.
                m_minimapCanvas.anchoredPosition = -position;
            }
        }

        public Vector2 WorldToRectPosition(Vector3 worldPosition)
        {
            // World z becomes the minimap's y; positions are measured from the zone rect's corner.
            var rect = (Vector2)new Vector3(
                worldPosition.x - m_zoneRect.x,
                worldPosition.z - m_zoneRect.y);
            
            // For example, with the zone corner at (-500, -500), world (100, y, 50) and zoom 2,
            // the result is (1200, 1100) canvas pixels.
            return new Vector2(rect.x * m_zoomLevel, rect.y * m_zoomLevel);
        }
            
        public Vector2 GetRectPosition(Vector3 worldPosition, out bool inMap,
                                       bool clampPosition = true, float offset = 0)
        {
            // The visible window in canvas coordinates: it starts where the scroll has moved the
            // canvas and is the size of the container.
            var canvasRect = new Rect(-m_minimapCanvas.anchoredPosition, m_minimapContainer.sizeDelta);
            
            // A positive offset shrinks the window on all four sides, so clamped markers stay that
            // far inside the edge.
            canvasRect.x += offset;
            canvasRect.y += offset;

            canvasRect.width -= offset * 2;
            canvasRect.height -= offset * 2;

            var position = WorldToRectPosition(worldPosition);

            // inMap is computed before clamping, so it reports whether the real position is
            // visible.
            inMap = canvasRect.Contains(position);
            
            if (clampPosition)
            {
                position = new Vector2(
                    Mathf.Clamp(position.x, canvasRect.xMin, canvasRect.xMax), 
                    Mathf.Clamp(position.y, canvasRect.yMin, canvasRect.yMax));
            }

            return position;
        }

        public Vector3 GetMinimapPosition(Vector3 worldPosition, out bool inMap,
                                          bool clampPosition = true, float offset = 0)
        {
            Vector2 rectPosition = GetRectPosition(worldPosition, out inMap, clampPosition, offset);
            // Turns the canvas-local position into a world position; the origin is the canvas
            // corner because the pivot is zero.
            return m_minimapCanvas.TransformPoint(rectPosition);
        }

        public Rect WorldToMinimap(Rect rect)
        {
            // Normalizes to the zone rect, where 0..1 covers the zone. A zone at (0,0) sized
            // 100x100 maps rect (25,25,10,10) to (0.25,0.25,0.1,0.1).
            rect.position = (rect.position - m_zoneRect.position) / m_zoneRect.size;
            rect.size /= m_zoneRect.size;
            return rect;
        }

        public float WorldDistanceToPlayer(Vector3 worldPosition)
        {
            Vector3 worldFlatten = worldPosition;
            worldFlatten.y = 0;

            // If there is no player, both points are the same and the distance is 0.
            Vector3 playerFlatten = worldFlatten;
            if (m_player != null)
            {
                playerFlatten = m_player.transform.position;
                playerFlatten.y = 0;
            }
            
            // The distance is horizontal only, because height is zeroed on both points.
            return Vector3.Distance(worldFlatten, playerFlatten);
        }
    }
}
