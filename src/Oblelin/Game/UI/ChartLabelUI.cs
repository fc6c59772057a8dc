/*
 * Places a chart label (name and value) at the outer end of a leader line. When data arrives, the
 * texts are filled in. The radius and normalized position go to the linked ChartLineUI, and the
 * end point it returns becomes the label's anchored position.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ChartLabelUI : DataWidget<ChartLabelData>
    {
        [SerializeField] private TextTarget m_label;
        [SerializeField] private NumberTarget m_value;
        [SerializeField] private RectTransform m_labelTransform;
        [SerializeField] private VerticalLayoutGroup m_labelLayout;
        
        [SerializeField] private ChartLineUI m_line;
        [SerializeField] private float m_radius;
        [Range(0, 1)] [SerializeField] private float m_position;

        protected override void OnDataSet(ChartLabelData data)
        {
            m_label.Set(Data.Name);
            m_value.Set(Data.Value);
            m_radius = Data.Radius;
            m_position = Data.Position;
            UpdatePosition();
        }

        protected override void OnDataRelease(ChartLabelData data)
        {
        }

        private void UpdatePosition()
        {
            // The out value is the end of the line's horizontal segment, which is where the label
            // attaches.
            m_line.SetPosition(m_position, m_radius, out var lineStart);

            // Positions above 0.5 lie on the left half of the chart, so the label is pivoted at
            // its right edge and right-aligned, growing away from the line.
            var offsetType = m_position > 0.5f ? UIUtility.UIOffsetType.TopRight : UIUtility.UIOffsetType.TopLeft;
            
            UIUtility.SetPivot(m_labelTransform, offsetType);
            m_labelTransform.anchoredPosition = lineStart;
            
            m_labelLayout.childAlignment = m_position > 0.5f ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
        }

        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();
        }
    }
}
