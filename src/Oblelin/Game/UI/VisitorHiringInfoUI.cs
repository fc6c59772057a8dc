/*
 * Shows a visitor's recruitment fee and dispatches two custom event bits: whether the player has
 * enough money for the fee, and whether the employee cap has been reached. The bits come from a
 * private enum exposed as AdditionalEvents. They are sent through the serialized dispatcher, which
 * is also the dispatcher returned by the explicit LinkedDispatcher.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class VisitorHiringInfoUI : EntityViewUI, IUICustomEventProvider
    {
        [SerializeField] UIEventDispatcher m_dispatcher = null;
        [SerializeField] private TMP_Text m_recruitmentFee = null;

        public System.Type AdditionalEvents => typeof(State);
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        private enum State
        {
            HasEnoughMoney = 1 << 27,
            HasReachedMaxEmployee = 1 << 28
        }

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.Has<VisitorRecruitmentFeeComponent>(data);

        protected override void Refresh(Oblelin.Engine.UI.IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            float recruitmentFee = ECS.Get<VisitorRecruitmentFeeComponent>(Data).RecruitmentFee;
            // Casting to ulong truncates, so a fee of 149.9 displays as 149, and 149 is also the
            // amount checked against the player's money.
            m_recruitmentFee?.SetText(((ulong)recruitmentFee).ToString());

            bool hasEnoughMoney = MoneyHelper.HasEnoughMoney((ulong)recruitmentFee);
            bool hasReachedMaxEmployee = VisitorHelper.HasReachedMaxEmployee();

            process.Add(m_dispatcher.Dispatch((UIEventMask)State.HasEnoughMoney, hasEnoughMoney, instant, cancellationToken));
            process.Add(m_dispatcher.Dispatch((UIEventMask)State.HasReachedMaxEmployee, hasReachedMaxEmployee, instant, cancellationToken));
        }
    }
}
