/*
 * Builds a pie-style chart by turning each element's value into a fraction of the total and laying
 * the slices end to end along a 0 to 1 fill range. Each slice gets a label placed at the slice's
 * midpoint, and both go into a list view that is cleared on every refresh. The first slice is
 * drawn with its own scale and color. Slices and labels are hidden at once and then shown after
 * configurable delays.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Generic chart UI.
    /// Most used for the circular chart showing in a dialog.
    /// </summary>
    public class ChartUI : ViewUI<ChartElementData[]>
    {
        [SerializeField] private ListView m_container = null;
        [SerializeField] private ChartSliceUI m_slicePrefab = null;
        [SerializeField] private ChartLabelUI m_labelPrefab = null;
        [SerializeField] private float m_spacing = 0.01f;
        [SerializeField] private float m_firstScale;
        [SerializeField] private Color m_firstColor;

        [SerializeField] private float m_labelRadius = 80.0f;
        [SerializeField] private float m_showDelay = 0.0f;
        [SerializeField] private float m_sliceDelay = 0.0f;
        [SerializeField] private float m_labelDelay = 0.0f;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Clearing first means a refresh replaces the previous slices and labels instead of
            // appending to them.
            m_container.Clear();

            // Sum all the value up first.
            float sum = 0.0f;
            for (int i = 0; i < Data.Length; ++i)
            {
                sum += Data[i].Value;
            }

            // This gap is taken out of each slice, half at each end. A lone slice gets no gap, so
            // it fills the whole range.
            float segment = Data.Length > 1 ? m_spacing : 0.0f;
            float fillStart = 0.0f;

            for (int i = 0; i < Data.Length; ++i)
            {
                var slice = m_container.Add<ChartSliceUI>(m_slicePrefab);
                // Fractions sum to 1, e.g. values 1 and 3 give 0.25 and 0.75. An all-zero set makes
                // sum zero, so every percentage is then zero.
                float percentage = sum != 0.0f ? Data[i].Value / sum : 0.0f;
                // Example with values 1 and 3 and spacing 0.01: the first slice covers 0.005 to
                // 0.245 and the second covers 0.255 to 0.995.
                slice.FillStart = fillStart + segment / 2.0f;
                slice.FillEnd = fillStart + percentage - segment / 2.0f;
                fillStart += percentage;
                // Only index 0 uses the first-slice scale. The label radius below is scaled the
                // same way, so that label follows the enlarged slice.
                slice.rectTransform.localScale = Vector3.one * (i == 0 ? m_firstScale : 1f);
                slice.color = i == 0 ? m_firstColor : m_slicePrefab.color;
                slice.rectTransform.anchorMin = Vector2.zero;
                slice.rectTransform.anchorMax = Vector2.one;
                slice.rectTransform.anchoredPosition = Vector2.zero;
                slice.rectTransform.sizeDelta = Vector2.zero;

                // (Optional) Do the animation for each chart slice.
                var sliceWidget = slice.GetComponent<UIWidget>();
                if (sliceWidget)
                {
                    sliceWidget.HideInstant();
                    // Slices appear in order. With a show delay of 0.2 and a slice delay of 0.1,
                    // the third slice (i = 2) shows after 0.4 seconds.
                    UITaskUtils.SecondsDelay(m_showDelay + m_sliceDelay * i).UnityContinueWith(() =>
                    {
                        sliceWidget.Show();
                    });
                }

                var label = m_container.Add<ChartLabelUI>(m_labelPrefab);
                // Stretches the label across the whole container, the same anchoring the slices
                // get.
                var rt = (RectTransform) label.transform;
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.one;
                rt.anchoredPosition = Vector2.zero;
                rt.sizeDelta = Vector2.zero;
                label.Setup(new ChartLabelData
                {
                    Name = Data[i].Name,
                    Value = percentage,
                    Position = (slice.FillStart + slice.FillEnd) / 2.0f,  // Take the middle value.
                    Radius = m_labelRadius * (i == 0 ? m_firstScale : 1f)
                });
                
                // (Optional) Do the animation for label.
                label.HideInstant();
                // Every label uses the same delay, unlike the slices, so all labels appear
                // together.
                UITaskUtils.SecondsDelay(m_labelDelay).UnityContinueWith(() =>
                {
                    label.Show();
                });
            }
        }
    }
}
