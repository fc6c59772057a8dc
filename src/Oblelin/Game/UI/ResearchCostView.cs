/*
 * Shows a research's total cost, computed by the research helper from the config and the science
 * lab.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchCostView : ViewUI<ResearchViewData>
    {
        [SerializeField] private IntegerTextTarget m_cost;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            uint totalCost = ResearchHelper.GetResearchCost(Data.Config, Data.ScienceLab);
            // The unsigned cost is converted to int because the text target takes an int.
            m_cost.Set((int)totalCost, process, instant);
        }
    }
}
