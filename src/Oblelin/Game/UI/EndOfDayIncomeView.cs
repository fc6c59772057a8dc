/*
 * Shows daily income and a chart of where it came from. The income number animates from
 * yesterday's value to today's, and a flag is set when today's income is zero. Sources above a
 * share threshold get their own chart entry, while the rest are summed into one Others entry.
 * Entries are sorted from largest to smallest before they go to the chart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayIncomeView : StateView<TurnReportIncomeData, EndOfDayIncomeView.IncomeState>
    {
        [System.Flags]
        public enum IncomeState
        {
            NoIncome = 1 << 0,
            
        }
        [SerializeField] private NumberTarget m_dailyIncome;
        [SerializeField] private TweenParameter m_dailyIncomeParameter;
        [SerializeField] private ValueComparisonView m_incomeIncrease;
        [SerializeField] private ChartUI m_incomeChart;
        
        [SerializeField] private float m_otherThreshold = 0.3f;

        private IUIProcess m_currentAnimation = UICancellationScope.Empty;

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
       
            // The start value is Income − IncomeIncrease: income 120 with an increase of 20 counts
            // up from 100.
            m_dailyIncome.IncrementalSet(Data.Income - Data.IncomeIncrease, Data.Income, m_dailyIncomeParameter);
            m_incomeIncrease.Setup(Data.IncomeIncrease, process, instant, cancellationToken);
            
            
            Dispatcher.DispatchFlag(IncomeState.NoIncome, Data.Income == 0, instant, cancellationToken);
            IncomeSource other = new IncomeSource
            {
                Type = IncomeSourceType.Others,
                Amount = 0
            };
            
            List<IncomeSource> allSource = new List<IncomeSource>();
            foreach (var source in Data.IncomeSources)
            {
                // A source keeps its own entry only if its share exceeds m_otherThreshold. With
                // income 100 and threshold 0.3, a source of 40 stays and a source of 20 is folded
                // into Others.
                if ((float) source.Amount / Data.Income > m_otherThreshold)
                {
                    allSource.Add(source);
                }
                else
                {
                    other.Amount += source.Amount;
                }
            }

            // Others is charted only when something was merged into it.
            if (other.Amount > 0)
            {
                allSource.Add(other);
            }
            // Comparer right − left sorts descending by amount.
            allSource.Sort((left, right) => right.Amount - left.Amount);
            
            ChartElementData[] data = allSource.Select(s => new ChartElementData
            {
                Name = s.Type.GetLocalizedString(),
                Value = s.Amount
            }).ToArray();
            
            m_incomeChart.Setup(data);
        }
    }
}
