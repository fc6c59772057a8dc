/*
 * Sets the root Canvas scale factor from the screen size and a reference resolution, using the
 * three CanvasScaler match modes. OnEnable caches the Canvas and RectTransform, and Update repeats
 * the calculation every frame, in edit mode as well, writing to the Canvas only when a value
 * changed. In MatchWidthOrHeight mode a world-space canvas is also resized and scaled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    public class ScreenSpaceCanvasScaler : UIBehaviour
    {
        [SerializeField]
        private Vector2 m_referenceResolution = new Vector2(800, 600);

        [SerializeField]
        private CanvasScaler.ScreenMatchMode m_screenMatchMode;

        [SerializeField]
        private float m_matchWidthOrHeight;

        [SerializeField]
        private float m_referencePixelsPerUnit = 100;

        /// <summary>
        /// Last values written to the Canvas; they start at 1 and 100, so a first computed value
        /// equal to these is not written.
        /// </summary>
        [NonSerialized]
        private float m_prevScaleFactor = 1;

        [NonSerialized]
        private float m_prevReferencePixelsPerUnit = 100;

        private Canvas m_canvas;

        private RectTransform m_rectTransform;

        private const float KLOGBASE = 2;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_canvas = GetComponent<Canvas>();
            m_rectTransform = transform as RectTransform;
            Handle();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void Update()
        {
            Handle();
        }

        private void Handle()
        {
            // Nested canvases are left alone, as is an object whose Canvas is missing.
            if (m_canvas == null || !m_canvas.isRootCanvas)
                return;

            HandleScaleWithScreenSize();
        }

        private void HandleScaleWithScreenSize()
        {
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);

            float scaleFactor = 0;
            switch (m_screenMatchMode)
            {
                case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                {
                    // Ratios are blended in log base 2, so the weight mixes them geometrically:
                    // reference 800x600, screen 1600x600 and weight 0.5 give logs 1 and 0, average
                    // 0.5 and a factor of 2^0.5, about 1.41.
                    float logWidth = Mathf.Log(screenSize.x / m_referenceResolution.x, KLOGBASE);
                    float logHeight = Mathf.Log(screenSize.y / m_referenceResolution.y, KLOGBASE);
                    float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_matchWidthOrHeight);
                    scaleFactor = Mathf.Pow(KLOGBASE, logWeightedAverage);

                    if (m_canvas.renderMode == RenderMode.WorldSpace)
                    {
                        // Screen 1600x1200 with factor 2 gives an 800x600 rect, and pixels per
                        // unit 100 gives scale 0.01.
                        float scale = 1f / scaleFactor;

                        m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, screenSize.x * scale);
                        m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenSize.y * scale);

                        m_rectTransform.localScale = Vector3.one / m_referencePixelsPerUnit;
                    }

                    break;
                }
                case CanvasScaler.ScreenMatchMode.Expand:
                    // Expand takes the smaller ratio so the whole reference area fits, Shrink the
                    // larger: 1600x600 against 800x600 gives 1 and 2.
                    scaleFactor = Mathf.Min(screenSize.x / m_referenceResolution.x, screenSize.y / m_referenceResolution.y);
                    break;
                case CanvasScaler.ScreenMatchMode.Shrink:
                    scaleFactor = Mathf.Max(screenSize.x / m_referenceResolution.x, screenSize.y / m_referenceResolution.y);
                    break;
            }

            SetScaleFactor(scaleFactor);
            SetReferencePixelsPerUnit(m_referencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            if (scaleFactor == m_prevScaleFactor)
                return;

            m_canvas.scaleFactor = scaleFactor;
            m_prevScaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            if (referencePixelsPerUnit == m_prevReferencePixelsPerUnit)
                return;

            m_canvas.referencePixelsPerUnit = referencePixelsPerUnit;
            m_prevReferencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
