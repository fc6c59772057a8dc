/*
 * Passes a research config's unlock requirements to the tooltip requirement view. It then
 * dispatches two separate flags: whether the config has any unlock requirements and whether all of
 * them are met.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchUnlockConditionStateView : StateView<ResearchViewData, ResearchUnlockConditionStateView.ResearchUnlockConditionState>
    {
        [Flags]
        public enum ResearchUnlockConditionState
        {
            HasUnlockCondition  = 0x0000_0002,
            IsConditionsMet     = 0x0000_0004,
        }
        
        [SerializeField] private TooltipRequirementView m_requirementView;
        
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Set up again on every state update, so the tooltip follows the current research
            // data.
            m_requirementView.Setup(Data.Config.UnlockRequirements);
            
            // Each flag goes through its own dispatch call and is added to the animation process.
            process.Add(Dispatcher.DispatchFlag(ResearchUnlockConditionState.HasUnlockCondition, Data.Config.UnlockRequirements.HasRequirements, instant, cancellationToken));
            process.Add(Dispatcher.DispatchFlag(ResearchUnlockConditionState.IsConditionsMet, Data.Config.UnlockRequirements.AreAllRequirementsMet(), instant, cancellationToken));
        }
    }
}
