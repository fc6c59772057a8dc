/*
 * Runs the end-of-day level-up sequence. Each call cancels any earlier run and waits for it to
 * finish, then waits until this widget is active. It reads report entries 1u and 2u, sets both
 * mastery views instantly, animates both mastery collections in parallel, and then plays the
 * player level-up. Finally it dispatches LEVELUP_ANIMATION_END, which releases the finalizers
 * waiting in the mastery and player views, and holds for a short delay.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.TurnReport;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayLevelReportUI : UIWidget, IPooled
    {
        [SerializeField] private WeaponMasteriesView m_weaponMasteriesView;
        [SerializeField] private NonCombatMasteriesView m_nonCombatMasteriesView;
        [SerializeField] private EndOfDayPlayerLevelUp m_levelUpView;

        [SerializeField] private float m_afterAnimationDelay;

        /// <summary>
        /// Scope of the sequence currently running. It is replaced at the start of every DoLevelUp.
        /// </summary>
        private UICancellationScope m_currentDispatch;

        private bool m_shown;

        protected override void OnShown()
        {
            base.OnShown();
        }

        public async Task DoLevelUp()
        {
            // The scope is tied to the UI skip input, so skipping cancels every await below.
            var cancelScope = new UICancellationScope(InputManager.UI.Skip);
            try
            {
                // The new scope is stored before any await, so a later call always cancels the
                // newest run.
                var previousCancel = m_currentDispatch;
                m_currentDispatch = cancelScope;

                if (previousCancel != null)
                {
                    previousCancel.Cancel();
                    // Waiting with CancellationToken.None lets the earlier run reach its finally
                    // even if this run is skipped meanwhile.
                    await UITaskUtils.WaitUntil(previousCancel.IsDisposed, CancellationToken.None);
                }
                await UITaskUtils.WaitUntil(() => isActiveAndEnabled, cancelScope.Token);

                // A missing entry is only logged, and the sequence carries on with the out values.
                if (!Singleton<TurnReportManager>.Instance.TryGetData<TurnReportLevelData>(out var previous, 1u))
                {
                    Debug.LogError("Could not get report data");
                }
                if (!Singleton<TurnReportManager>.Instance.TryGetDataOrDefault<TurnReportLevelData>(out var current, 2u))
                {
                    Debug.LogError("Could not get report data");
                }

                m_levelUpView.Initialize();
                // Both views are first set instantly to the 2u data, with no animation, before
                // IncreaseMasteries animates them.
                m_nonCombatMasteriesView.Setup(current.NonCombatMastery, AnimationFactory.None, true, cancelScope.Token);
                m_weaponMasteriesView.Setup(current.WeaponMastery, AnimationFactory.None, true, cancelScope.Token);

                // The player level-up starts only after both mastery collections finish.
                await Task.WhenAll(
                    IncreaseMasteries(m_nonCombatMasteriesView, current.NonCombatMastery, previous.NonCombatMastery, cancelScope.Token),
                    IncreaseMasteries(m_weaponMasteriesView, current.WeaponMastery, previous.WeaponMastery, cancelScope.Token));

                await m_levelUpView.DoLevelUp(cancelScope.Token);

                EventBus.Dispatch(EndOfDayReportEvents.LEVELUP_ANIMATION_END);

                await UITaskUtils.SecondsDelay(m_afterAnimationDelay, cancelScope.Token);
            }
            finally
            {
                // Disposal happens in finally, so a following call waiting on IsDisposed proceeds
                // even after cancellation or an exception.
                cancelScope?.Dispose();
            }
        }

        /// <summary>
        /// Sets the view to the third argument and waits for it, then compares it against the
        /// second argument without animating.
        /// </summary>
        private async Task IncreaseMasteries<TData, TDataType>(MasteryCollectionView<TData, TDataType> view, TData previous, TData current, System.Threading.CancellationToken cancellationToken)
            where TData : IMasteryData<TDataType> where TDataType : Enum
        {
            await view.SetupAndWait(current, cancellationToken);
            view.Compare(previous, false);
        }

        /// <summary>
        /// Resets the shown flag when the widget goes back to the pool.
        /// </summary>
        public void OnStore()
        {
            m_shown = false;
        }
    }

}
