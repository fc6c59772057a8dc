/*
 * Shows one mastery's level and progress bar. The first refresh, or an instant one, writes the
 * fills and level directly. Later refreshes animate from the previously shown data: the bar fills
 * once per gained level, an increase counter is shown, and the bar then settles at the new
 * progress. The final level is written, and the increase indicator hidden, only after
 * LEVELUP_ANIMATION_END arrives on the event bus.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using DG.Tweening;
using Game.Character.Scripts;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EndOfDayMasteryLevelUp : ViewUI<MasteryUIData>, IUICustomEventProvider
    {
        /// <summary>
        /// Values at bits 20 and 21 are used as custom UIEventMask flags and are exposed through
        /// AdditionalEvents.
        /// </summary>
        private enum LevelAnimation
        {
            LevelIncreaseTrigger = 1 << 20,
            ShowIncrease = 1 << 21
        }
        Type IUICustomEventProvider.AdditionalEvents => typeof(LevelAnimation);

        [SerializeField] private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        [SerializeField] private Image m_baseAdvancement;
        [SerializeField] private Image m_levelUpFill;
        [SerializeField] private Image m_growingFill;
        [SerializeField] private IntegerTextTarget m_level;
        [SerializeField] private IntegerTextTarget m_added;
        [SerializeField] private TweenParameter m_fillParameter;

        /// <summary>
        /// Null until the first Refresh. This is what chooses between an instant update and an
        /// animated one.
        /// </summary>
        private MasteryUIData? m_previous;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The increase indicator is hidden at the start of every refresh.
            m_dispatcher.Dispatch((UIEventMask)LevelAnimation.ShowIncrease, false, true, cancellationToken);

            if (instant || !m_previous.HasValue)
            {
                m_baseAdvancement.fillAmount = Data.NormalizedProgress;
                m_levelUpFill.enabled = false;
                m_growingFill.fillAmount = Data.NormalizedProgress;

                m_level.SetInstant(Data.Level);
            }
            else
            {
                // The animation receives the old data before m_previous is overwritten below.
                process.Add(DoAnimation(m_previous.Value, Data, cancellationToken));
            }

            // Stored so that the next refresh animates from what is shown now.
            m_previous = Data;
        }

        private async Task DoAnimation(MasteryUIData previous, MasteryUIData next, CancellationToken cancellationToken)
        {
            // The loop runs levelDiff + 1 passes. From level 2 to level 4 with progress 0.3: pass
            // 0 fills to 1, pass 1 resets, shows +1 and fills to 1, and pass 2 shows +2 and fills
            // from 0 to 0.3.
            int levelDiff = next.Level - previous.Level;

            m_level.SetInstant(previous.Level);

            for (int i = 0; i <= levelDiff; i++)
            {
                if(i > 0)
                {
                    m_dispatcher.Dispatch((UIEventMask)LevelAnimation.ShowIncrease, true, false, cancellationToken);
                    m_dispatcher.Trigger((UIEventMask)LevelAnimation.LevelIncreaseTrigger, cancellationToken: cancellationToken);
                    m_added.SetInstant(i);

                    m_growingFill.fillAmount = 0.0f;
                    m_baseAdvancement.fillAmount = 0.0f;
                    m_levelUpFill.enabled = true;
                }

                if (i == levelDiff)
                {
                    // Duration is scaled by the distance left, so fill speed stays constant: a
                    // distance of 0.3 takes 30% of the full duration.
                    float diff = next.NormalizedProgress - m_growingFill.fillAmount;

                    await m_growingFill.DOFillAmount(next.NormalizedProgress, m_fillParameter.Duration * diff).ApplyParameter(m_fillParameter).WaitForCompletion(cancellationToken, true);
                }
                else
                {
                    await m_growingFill.DOFillAmount(1.0f, m_fillParameter.Duration).ApplyParameter(m_fillParameter).WaitForCompletion(cancellationToken, true);
                }
            }

            // Not awaited, so DoAnimation completes while the finalizer waits for the end event.
            FinalizeAnimation(cancellationToken);
        }

        private async Task FinalizeAnimation(CancellationToken cancellationToken)
        {
            await UITaskUtils.WaitForEvent(EndOfDayReportEvents.LEVELUP_ANIMATION_END, token: cancellationToken);
            // Uses Data as it is when the event arrives, not the value captured at the start of
            // the animation.
            m_level.Set(Data.Level, AnimationFactory.None);
            await m_dispatcher.Dispatch((UIEventMask)LevelAnimation.ShowIncrease, false, false, cancellationToken);
        }
    }
}
