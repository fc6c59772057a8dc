/*
 * Draws one slice of a radial income chart: an Image's fill amount is the slice's share of the
 * circle, turned to the slice's start angle.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class IncomeChartSection : ViewUI<IncomeChartSectionData>
    {
        [SerializeField]
        private Image m_sectionImage;

        [SerializeField]
        private float m_spacing;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_sectionImage.fillAmount = Data.Percentage - m_spacing;
            // Example: share 0.25 and spacing 0.02 give fill 0.23, turned a further 3.6 degrees,
            // so half the gap falls on each side.
            m_sectionImage.transform.localRotation = Quaternion.Euler(0, 0, Data.Rotation + m_spacing * 0.5f * 360);
        }
    }
}
