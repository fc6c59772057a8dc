/*
 * Builds the end-of-day employee section from the current and previous reports. Employee problems
 * (homeless, hungry, jobless) and gains (new hires, gained level) each become one row in their own
 * list, but only when their count is above zero. Happiness values from both reports are sorted
 * into one bucket per HappinessState, and each gauge gets its current and previous bucket counts.
 * Each list's widget is hidden when nothing was added to it.
 */
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using I2.Loc;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayEmployeeView : ViewUI<EndOfDayEmployeeViewData>
    {
        [SerializeField] private TextTarget m_employeeCount;

        [SerializeField] private UIWidget m_goodWidget;
        [SerializeField] private ListView m_goodList;

        [SerializeField] private UIWidget m_badWidget;
        [SerializeField] private ListView m_badList;
        [SerializeField] private EndOfDayVisitorStateView m_visitorStatePrefab;

        /// <summary>
        /// One gauge per HappinessState. Refresh indexes the bucket arrays by gauge position, so
        /// there must be no more gauges than there are states.
        /// </summary>
        [SerializeField, EnumArray(typeof(HappinessState))] private EndOfDayHappinessGauge[] m_happinessGauges;


        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_employeeCount.Set(Data.Current.EmployeeCount);

            // Rows are added fresh on every refresh, so the lists are emptied first to stop rows
            // from piling up.
            m_badList.Clear();
            m_goodList.Clear();

            bool bad = false;
            bool good = false;

            // Each flag is ORed with AddElement's result, so it becomes true once any row is added
            // to its list.
            bad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_homeless", Data.Current.Homeless);
            bad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_hungry", Data.Current.Hungry);
            bad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_jobless", Data.Current.JobLess);
            good |= AddElement(m_goodList, "UI/ui_endofdayreport_desc_newHires", Data.Current.NewHires);
            good |= AddElement(m_goodList, "UI/ui_endofdayreport_desc_gainedLevel", Data.Current.GainedLevel);

            // Only the current report's largest bucket is kept, so every gauge, including its
            // previous value, is scaled against today's tallest bucket.
            var counts = GetHappinessCount(Data.Current, out int newMaxCount);
            var previousCounts = GetHappinessCount(Data.Previous, out _);

            for (int i = 0; i < m_happinessGauges.Length; i++)
            {
                m_happinessGauges[i].Setup(new EndOfDayHappinessData
                {
                    Value = counts[i],
                    Previous = previousCounts[i],
                    Max = newMaxCount,
                }, process, instant, cancellationToken);
            }

            // A list that received no rows hides its whole widget.
            m_goodWidget.SetVisibility(good, false);
            m_badWidget.SetVisibility(bad, false);
        }

        /// <summary>
        /// Maps each happiness value h to bucket (int)(h × stateCount), clamped to the valid range.
        /// With three states, 0.5 goes to bucket 1, and 1.0 gives 3, which is clamped to 2.
        /// Negatives truncate or clamp to 0. maxCount returns the largest bucket and is 0 when
        /// there are no values.
        /// </summary>
        private int[] GetHappinessCount(in TurnReportEmployeeData data, out int maxCount)
        {
            int[] counts = new int[EnumTraits<HappinessState>.Count];

            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = 0;
            }
            foreach (var happiness in data.Happiness)
            {
                int state = Mathf.Clamp((int)(happiness * counts.Length), 0, counts.Length - 1);
                counts[state] += 1;
            }

            maxCount = 0;

            for (int i = 0; i < counts.Length; i++)
            {
                if (maxCount < counts[i]) maxCount = counts[i];
            }

            return counts;
        }

        /// <summary>
        /// Adds a row only for positive counts, so zero or negative counts are skipped. Returns
        /// whether a row was added.
        /// </summary>
        private bool AddElement(ListView list, LocalizedString label, int count)
        {
            if (count > 0)
            {
                list.Add(m_visitorStatePrefab, false).Setup(new VisitorStateViewData
                {
                    Name = label,
                    Value = count,
                });
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
