/*
 * Turns scroll and left-button mouse drags into zoom and orbit changes on a camera handle, but
 * only while the world map UI is the current screen and Interactable is true. Zoom is a normalized
 * value clamped to 0..1 on the usual path, where 0 is closest, with slower rotation, and 1 is the
 * starting full zoom. Every zoom change, whether set directly or stepped by a DOTween tween, goes
 * through SetZoom or SetZoomUnclamped. These call RefreshCameraState to push distance, tilt and
 * translation offsets to the handle, then dispatch ZOOM_CHANGED. The centering helpers delegate to
 * the handle and play a move sound when the target is far enough away.
 */
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Logs;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.UI.WorldMap;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.InputSystem;


namespace Oblelin.Game.WorldMap
{
    public class WorldMapCameraController : MonoSingleton<WorldMapCameraController>
    {
        [SerializeField] private CinemachineBrain m_cinemachineBrain;
        [SerializeField] private CinemachineVirtualCamera m_newDayCamera;
        [SerializeField] private WorldMapCameraHandle m_cameraHandle;

        [SerializeField] private float m_minDistanceOffset;
        [SerializeField] private float m_maxDistanceOffset;
        [SerializeField] private Vector2 m_minZoomOffset;
        [SerializeField] private Vector2 m_maxZoomOffset;

        [SerializeField] private AnimationCurve m_zoomXAngleOffset;

        [SerializeField] private bool m_enableZoom;

        [SerializeField] private float m_polarSensitivity =  10.0f;
        [SerializeField] private float m_azymuthSensitivity = 10.0f;
        [SerializeField] private float m_zoomSensitivity = 1;
        [SerializeField] private float m_zoomInRotationSpeedFactor = 0.25f;

        private float m_normalizedZoom;
        private TweenerCore<float, float, FloatOptions> m_zoomTween;
        /// <summary>
        /// While a zoom tween is running, new input is added to its end value instead of the
        /// current mid-tween zoom, so quick successive scrolls add up rather than restarting from
        /// wherever the animation happens to be.
        /// </summary>
        private float TweenTargetZoom => m_zoomTween != null && m_zoomTween.IsActive() ? m_zoomTween.endValue : m_normalizedZoom;

        /// <summary>
        /// Multiplier on the zoom translation offset used in RefreshCameraState: 0 removes the
        /// offset, 1 applies it fully; DoEnableZoomOffset animates it.
        /// </summary>
        public float EnableZoomOffset { get; set; } = 1f;
        public CinemachineBrain CinemachineBrain => m_cinemachineBrain;
        public float NormalizedZoom => m_normalizedZoom;
        public bool Interactable { get; set; } = true;



        private void OnEnable()
        {
            // Reset to the default state, we need to be sure to start with the proper ones active
            SetNewDay(false);

            // Initialize the camera to the full zoom
            SetZoom(1.0f);
            RefreshCameraState();

            // Register to the scroll / mouse move events
            InputManager.UI.ScrollWheel.performed += OnScroll;
            InputManager.UI.MouseMove.performed += OnMouseMove;
        }

        private void OnDisable()
        {
            InputManager.UI.ScrollWheel.performed -= OnScroll;
            InputManager.UI.MouseMove.performed -= OnMouseMove;
        }

        private void OnScroll(InputAction.CallbackContext ctx)
        {
            // Check if we are in the worldmap
            if (!UIManager.IsCurrent<WorldMapUI>())
                return;

            // Handle Scroll for zoom
            float value = ctx.ReadValue<Vector2>().y;
            Zoom(value);
        }

        private void OnMouseMove(InputAction.CallbackContext ctx)
        {
            // Check if we are in the worldmap
            if (!UIManager.IsCurrent<WorldMapUI>())
                return;

            // A drag in progress on the input module takes priority over camera rotation.
            if (OblelinInputModule.IsDragging)
                return;

            // Handle rotation with left click pressed
            if (InputManager.UI.LeftClick.ReadValue<float>() > 0.5f)
                Rotate(ctx.ReadValue<Vector2>());
        }

        private void Zoom(float value)
        {
            if (!Interactable)
                return;

            // Inverted scroll for zoom in / zoom out
            if (m_enableZoom)
            {
                // Negated so a positive scroll lowers the normalized zoom, moving closer. Example:
                // scroll 0.5 with sensitivity 1 gives delta -0.5, tweened over 0.5 seconds because
                // the duration equals the absolute delta.
                float delta = -value * m_zoomSensitivity;

                DoZoom(TweenTargetZoom + delta, Mathf.Abs(delta)).SetEase(Ease.Linear);
            }
        }

        public void SetZoom(float normalizedZoom)
        {
            // Clamped so distance, tilt and offset never extrapolate past the configured min and
            // max.
            m_normalizedZoom = Mathf.Clamp(normalizedZoom, 0, 1);
            RefreshCameraState();

            EventBus.Dispatch(WorldMapUIEvents.ZOOM_CHANGED, m_normalizedZoom);
        }

        /// <summary>
        /// Unlike SetZoom, values outside 0..1 are kept, and RefreshCameraState's LerpUnclamped
        /// then extrapolates the distance past the configured range.
        /// </summary>
        public void SetZoomUnclamped(float normalizedZoom)
        {
            m_normalizedZoom = normalizedZoom;
            RefreshCameraState();

            EventBus.Dispatch(WorldMapUIEvents.ZOOM_CHANGED, m_normalizedZoom);
        }

        public void Rotate(Vector2 delta)
        {
            if (!Interactable)
                return;
                
            // Dividing the pixel delta by screen size times frame time makes the result
            // independent of resolution and frame rate. Example: 20 px horizontally at 1000 px
            // width and 0.02 s gives 20 / 20 = 1, times azimuth sensitivity 10 gives 10, times the
            // zoom factor 0.25 at zoom 0 gives 2.5.
            double timeMultiplier = Screen.width * Time.unscaledDeltaTime;
            double timeMultiplierY = Screen.height * Time.unscaledDeltaTime;
            double horizontal = delta.x / timeMultiplier;
            double vertical = delta.y / timeMultiplierY;

            m_cameraHandle.SetAngularVelocity(
                new Vector2(m_polarSensitivity *  (float) vertical, m_azymuthSensitivity * (float) horizontal) * 
                    Mathf.Lerp(m_zoomInRotationSpeedFactor, 1.0f, m_normalizedZoom));
        }

        private void RefreshCameraState()
        {
            m_cameraHandle.SetDistanceOffset(Mathf.LerpUnclamped(m_minDistanceOffset, m_maxDistanceOffset, m_normalizedZoom));
            m_cameraHandle.SetXAngleOffset(m_zoomXAngleOffset.Evaluate(m_normalizedZoom));
            // Unity's Vector3.Lerp clamps its factor, so this offset stays between the min and max
            // vectors even when the zoom is unclamped; the Vector2 ends convert with z = 0.
            Vector3 translationOffset = EnableZoomOffset * Vector3.Lerp(m_minZoomOffset, m_maxZoomOffset, m_normalizedZoom);
            m_cameraHandle.SetTranslationOffset(translationOffset);
        }

        public Tween CenterOnPoint(Vector2 point, float speed)
        {
            // Vector2.Angle compares the two coordinate pairs as plain 2D vectors, so the sound
            // plays only when they point more than one degree apart.
            if(Vector2.Angle(m_cameraHandle.CurrentSphericCoordinates, point) > 1f)
                AkSoundEngine.PostEvent("Play_UI_worldmap_map_star_move", gameObject);
            return m_cameraHandle.CenterOn(point, speed);
        }

        public Tween CenterOnByDuration(Vector2 point, float duration)
        {
            if(Vector2.Angle(m_cameraHandle.CurrentSphericCoordinates, point) > 1f)
                AkSoundEngine.PostEvent("Play_UI_worldmap_map_star_move", gameObject);
            return m_cameraHandle.CenterOnByDuration(point, duration);
        }

        public void AddZoom(float added)
        {
            DoZoom(TweenTargetZoom + added, Mathf.Abs(added)).SetEase(Ease.Linear);
        }

        public Tween DoZoom(float targetValue, float duration, bool clamped = true)
        {
            // The previous tween is killed without completing, so the zoom stays where it stopped
            // and the new tween starts from there.
            m_zoomTween?.Kill(false);
            if (clamped)
                m_zoomTween = DOTween.To(() => m_normalizedZoom, SetZoom, targetValue, duration);
            else
                m_zoomTween = DOTween.To(() => m_normalizedZoom, SetZoomUnclamped, targetValue, duration);

            // Returned so callers can set an ease or chain it, as Zoom and AddZoom do with a
            // linear ease.
            return m_zoomTween;
        }

        public Tween DoEnableZoomOffset(float targetValue, float duration)
        {
            // Each step refreshes the camera, because changing EnableZoomOffset alone does not
            // move anything.
            return DOTween.To(() => EnableZoomOffset, v =>
            {
                EnableZoomOffset = v;
                RefreshCameraState();
            }, targetValue, duration);
        }
        
        public void SetNewDay(bool enable)
        {
            m_newDayCamera.enabled = enable;
        }
    }
}
