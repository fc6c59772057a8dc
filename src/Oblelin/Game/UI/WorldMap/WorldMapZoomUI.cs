/*
 * Keeps a slider and two zoom buttons in step with the world map camera's normalized zoom. Zooming
 * in lowers that value. Clicks add one m_zoomStep, holding a button adds ZOOM_STEP every frame
 * through Update, and dragging the slider sets the zoom directly; all of these are ignored while
 * Interactable is false. Camera changes come back through the ZOOM_CHANGED event or by polling in
 * Update, and OnZoomChanged writes them to the slider without notify.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    /// <summary>
    /// World map zoom in / zoom out controller
    /// </summary>
    public class WorldMapZoomUI : UIWidget
    {
        //==============================================
        // constants definition
        //==============================================
        const float ZOOM_STEP = 0.01f;

        //==============================================
        // enum definition
        //==============================================
        private enum ZoomState
        {
            Normal,
            ZoomIn,
            ZoomOut
        }

        //==============================================
        // Component definition
        //==============================================
        [SerializeField] private RectTransform m_notchRange;                    //刻度尺显示区域
        [SerializeField] private RectTransform m_notch;                         //滑块
        [SerializeField] private OblelinCustomSlider m_slider;                   //拉伸条
        [SerializeField] private OblelinButton m_zoomInButton;                   //放大按钮
        [SerializeField] private OblelinButton m_zoomOutButton;                  //缩小按钮
        /// <summary>
        /// Step for a single click; 0.125 means eight clicks cover the whole 0 to 1 range.
        /// </summary>
        [SerializeField] [Range(0.0f, 1.0f)] private float m_zoomStep = 0.125f; //按钮的缩放速度

        //==============================================
        // Shared definition
        //==============================================
        public bool Interactable { get; set; } = true;
        private ZoomState m_zoomState = ZoomState.Normal;
        private float m_sliderValue;

        private void OnEnable()
        {
            EventBus.AddListener<float>(WorldMapUIEvents.ZOOM_CHANGED, OnZoomChanged);

            m_zoomInButton.OnClick.AddListener(ZoomIn);
            m_zoomOutButton.OnClick.AddListener(ZoomOut);
            m_zoomInButton.OnButtonDown.AddListener(ZoomInStart);
            m_zoomInButton.OnButtonUp.AddListener(ZoomEnd);
            m_zoomOutButton.OnButtonDown.AddListener(ZoomOutStart);
            m_zoomOutButton.OnButtonUp.AddListener(ZoomEnd);
            m_slider.OnValueChanged.AddListener(OnSliderValueChanged);

            // Syncs the slider once on enable if the camera controller exists; otherwise it waits
            // for ZOOM_CHANGED or Update.
            if (MonoSingleton<WorldMapCameraController>.Instance)
            {
                OnZoomChanged(MonoSingleton<WorldMapCameraController>.Instance.NormalizedZoom);
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<float>(WorldMapUIEvents.ZOOM_CHANGED, OnZoomChanged);

            m_zoomInButton.OnClick.RemoveListener(ZoomIn);
            m_zoomOutButton.OnClick.RemoveListener(ZoomOut);
            m_zoomInButton.OnButtonDown.RemoveListener(ZoomInStart);
            m_zoomInButton.OnButtonUp.RemoveListener(ZoomEnd);
            m_zoomOutButton.OnButtonDown.RemoveListener(ZoomOutStart);
            m_zoomOutButton.OnButtonUp.RemoveListener(ZoomEnd);
            m_slider.OnValueChanged.RemoveListener(OnSliderValueChanged);
        }

        /// <summary>
        /// The held state comes from button down and up events whatever Interactable is, but
        /// nothing is applied while Interactable is false.
        /// </summary>
        private void Update()
        {
            if (!Interactable)
                return;

            switch (m_zoomState)
            {
                case ZoomState.ZoomIn:
                    MonoSingleton<WorldMapCameraController>.Instance.AddZoom(-ZOOM_STEP);
                    break;

                case ZoomState.ZoomOut:
                    MonoSingleton<WorldMapCameraController>.Instance.AddZoom(ZOOM_STEP);
                    break;
            }
            
            // Polling catches zoom changes made without an event; the slider is rewritten only
            // when the values differ.
            if(!Mathf.Approximately(MonoSingleton<WorldMapCameraController>.Instance.NormalizedZoom, m_slider.Value))
            {
                OnZoomChanged(MonoSingleton<WorldMapCameraController>.Instance.NormalizedZoom);
            }
        }

        public void Setup(float normalizedZoom)
        {
            OnZoomChanged(normalizedZoom);
        }

        private void OnZoomChanged(float normalizedZoom)
        {
            // Without notify, so OnSliderValueChanged does not send the same value back to
            // SetZoom.
            m_slider.SetValueWithoutNotify(normalizedZoom);
            // Each button is disabled at its end of the range: 0 for zoom in and 1 for zoom out.
            m_zoomInButton.Interactable = !Mathf.Approximately(normalizedZoom, 0.0f);
            m_zoomOutButton.Interactable = !Mathf.Approximately(normalizedZoom, 1.0f);
        }

        private void OnSliderValueChanged(float value)
        {
            if (!Interactable)
                return;

            MonoSingleton<WorldMapCameraController>.Instance.SetZoom(value);
        }

        private void ZoomIn()
        {
            if (!Interactable)
                return;

            MonoSingleton<WorldMapCameraController>.Instance.AddZoom(-m_zoomStep);
        }

        private void ZoomOut()
        {
            if (!Interactable)
                return;

            MonoSingleton<WorldMapCameraController>.Instance.AddZoom(m_zoomStep);
        }

        private void ZoomInStart()
        {
            m_zoomState = ZoomState.ZoomIn;
        }

        private void ZoomEnd()
        {
            m_zoomState = ZoomState.Normal;
        }

        private void ZoomOutStart()
        {
            m_zoomState = ZoomState.ZoomOut;
        }
    }
}
