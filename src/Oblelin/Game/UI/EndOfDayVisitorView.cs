/*
 * Shows the visitor section of the turn report. EndOfDayVisitorStateView is one row with a label
 * and a count. EndOfDayVisitorView sorts the visitor counts into rows on a good list and a bad
 * list, and shows each list's widget only when that list has rows.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayVisitorStateView : ViewUI<VisitorStateViewData>
    {
        [SerializeField] private TextTarget m_name;
        [SerializeField] private TextTarget m_value;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_name.Set(Data.Name);
            m_value.Set(Data.Value);
        }
    }
    
    public class EndOfDayVisitorView : ViewUI<TurnReportVisitorData>
    {
        [SerializeField] private TextTarget m_visitorCount;
        
        [SerializeField] private UIWidget m_goodWidget;
        [SerializeField] private ListView m_goodList;

        [SerializeField] private UIWidget m_badWidget;
        [SerializeField] private ListView m_badList;
        
        [SerializeField] private EndOfDayVisitorStateView m_visitorStatePrefab;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // With no visitors, the view is cleared and none of the fields below are set.
            if (Data.Count == 0)
            {
                Clear(instant, process);
                return;
            }

            m_visitorCount.Set(Data.Count);
            m_goodList.Clear();
            m_badList.Clear();
            
            var hasGood = false;
            var hasBad = false;
            
            // The non-short-circuit |= makes every AddElement call run, so each positive count
            // gets a row in call order. Homeless, hungry and leaving visitors go to the bad list;
            // arrivals go to the good list.
            hasBad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_homeless", Data.Homeless);
            hasBad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_hungry", Data.Hungry);
            hasGood |= AddElement(m_goodList, "UI/ui_endofdayreport_desc_visitorArrived", Data.Arrived);
            hasBad |= AddElement(m_badList, "UI/ui_endofdayreport_desc_visitorLeavingNextDay", Data.Left);
            
            m_goodWidget.SetVisibility(hasGood);
            m_badWidget.SetVisibility(hasBad);
        }

        /// <summary>
        /// Adds a row only for a positive count; zero or negative counts add nothing and return
        /// false.
        /// </summary>
        private bool AddElement(ListView list, LocalizedString label, int count)
        {
            if (count > 0)
            {
                list.Add(m_visitorStatePrefab).Setup(new VisitorStateViewData
                {
                    Name = label,
                    Value = count,
                });
                return true;
            }
            return false;
        }
    }
}
