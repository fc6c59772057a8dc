using System.Collections.Generic;
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Builds pie sections from the daily incomes. Small shares are merged into one Other section
    /// at the end.
    /// </summary>
    public class IncomeChart : ViewUI<DailyIncomeData>
    {
        [SerializeField]
        private DataList<IncomeChartSectionData, IncomeChartSection> m_sections;
        
        // Sections that have a percentage lower than this value will be replaced with an "Other" section
        [SerializeField]
        private float m_otherThreshold = 10;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            List<IncomeChartSectionData> sections = new List<IncomeChartSectionData>();

            int totalValue = 0;

            for (int i = 0; i < Data.Incomes.Count; ++i)
            {
                totalValue += Data.Incomes[i].Amount;
            }
            
            IncomeChartSectionData otherSection = new IncomeChartSectionData()
            {
                Percentage = 0
            };
            
            // Add each income section to the list if it is above the threshold amount
            for (int i = 0; i < Data.Incomes.Count; ++i)
            {
                // This is the share of the total as a fraction: 30 out of 120 gives 0.25.
                float pct = (float)Data.Incomes[i].Amount / totalValue;
                
                if (pct * 100 < m_otherThreshold)
                {
                    otherSection.Percentage += pct;
                }
                else
                {
                    sections.Add(new IncomeChartSectionData()
                    {
                        Percentage = pct
                    });
                }
            }
                    
            // Sort sections by percentage
            sections.Sort((a, b) => (int)(a.Percentage * 100 - b.Percentage * 100));
                    
            // Other Section is always at the bottom of the list
            sections.Add(otherSection);
                    
            // Each section starts where the previous one ended, going clockwise. For shares 0.5
            // and 0.25 the rotations are 0 and -180.
            float rot = 0;

            // Assign rotation for each section
            for (int i = 0; i < sections.Count; i++)
            {
                IncomeChartSectionData data = sections[i];
                data.Rotation = rot;
                rot -= data.Percentage * 360;
                // The data is written back because a copy was edited. Without this the rotation is
                // lost.
                sections[i] = data;
            }

            m_sections.Set(sections);
        }
    }
}
