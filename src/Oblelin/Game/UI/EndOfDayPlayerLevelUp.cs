/*
 * Animates the player's level bar in the end-of-day report. Initialize clears the state flags and
 * shows the values before the gain: level, attribute points and skill points minus what was
 * gained, plus the starting progress. DoLevelUp fills the bar once per gained level and starts
 * LevelUp for each one. That updates the texts, and only the final one plays the timeline
 * animation. Finalize then waits for LEVELUP_ANIMATION_END before showing the final point totals.
 * OnLevelUp raises the signal that LevelUp waits on while the timeline plays.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using Game.Character.Scripts.Level;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace Oblelin.Game.UI
{
    public class EndOfDayPlayerLevelUp : MonoBehaviour, IUICustomEventProvider
    {
        /// <summary>
        /// Values at bits 20–24 are used as custom UIEventMask flags and are exposed through
        /// AdditionalEvents.
        /// </summary>
        private enum State
        {
            LevelFilling = 1 << 20,
            LevelUp = 1 << 21,
            LevelUpTrigger = 1 << 22,
            LevelUpFinished = 1 << 23,
            IsLastLevelUp = 1 << 24
        }

        Type IUICustomEventProvider.AdditionalEvents => typeof(State);

        [SerializeField] private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        [SerializeField] private PlayableDirector m_levelUpAnimation;
        [SerializeField] private TextTarget m_levelText;
        [SerializeField] private FloatBehaviour.DispatchList m_levelUpFill;
        [SerializeField] private TextTarget m_attribute;
        [SerializeField] private TextTarget m_attributeAdded;
        [SerializeField] private TextTarget m_skillPoint;
        [SerializeField] private TextTarget m_skillPointAdded;
        [SerializeField] private AK.Wwise.Event m_ExpIncreaseSfx;
        [SerializeField] private AK.Wwise.Event m_levelUpSfx;
        /// <summary>
        /// The experience sound plays only when a pass covers at least this much progress, so
        /// near-empty fills stay silent.
        /// </summary>
        [SerializeField] private float m_minPlaySfxProgression = 0.01f;
        private UnityEvent m_onLevelUpSignal = new UnityEvent();

        /// <summary>
        /// Static and shared by every instance, so starting LevelUp anywhere cancels whichever
        /// LevelUp is running.
        /// </summary>
        private static UICancellationScope m_levelUpCanceller;

        public void Initialize()
        {
            // All flags except LevelUpTrigger are set to false before anything is shown.
            m_dispatcher.Dispatch((UIEventMask)State.LevelFilling, false, true);
            m_dispatcher.Dispatch((UIEventMask)State.LevelUp, false, true);
            m_dispatcher.Dispatch((UIEventMask)State.LevelUpFinished, false, true);
            m_dispatcher.Dispatch((UIEventMask)State.IsLastLevelUp, false, true);

            // If an entry is missing, the error is logged and the texts are left unset.
            if (!Singleton<TurnReportManager>.Instance.TryGetData<TurnReportLevelData>(out var playerLevelData, 1u))
            {
                Debug.LogError("Could not find report data");
                return;
            }

            if (!Singleton<TurnReportManager>.Instance.TryGetDataOrDefault<TurnReportLevelData>(out var fromLevelData, 2u))
            {
                Debug.LogError("Could not find report data");
                return;
            }

            // Shows the level before the gain: Level 7 with LevelDifference 2 shows 5.
            m_levelText.Set(playerLevelData.Level - playerLevelData.LevelDifference);
            m_attribute.Set(playerLevelData.LevelData.AttributePoints - playerLevelData.AttributePointsGained);
            m_skillPoint.Set(playerLevelData.LevelData.SkillPoints - playerLevelData.SkillPointsGained);

            // The bar jumps to the 2u entry's progress, which is where filling will start.
            m_levelUpFill.Dispatch(LevelHelper.GetLevelProgression(fromLevelData.NonCombatMastery, fromLevelData.WeaponMastery, fromLevelData.LevelData), true);
        }

        public async Task DoLevelUp(CancellationToken cancellationToken)
        {
            if (!Singleton<TurnReportManager>.Instance.TryGetData<TurnReportLevelData>(out var playerLevelData, 1u))
            {
                Debug.LogError("Could not find report data");
                return;
            }
            if (!Singleton<TurnReportManager>.Instance.TryGetDataOrDefault<TurnReportLevelData>(out var fromLevelData, 2u))
            {
                Debug.LogError("Could not find report data");
                return;
            }

            await m_dispatcher.Dispatch((UIEventMask)State.LevelUp, false, true);

            int levelDifference = playerLevelData.LevelDifference;

            m_dispatcher.Dispatch((UIEventMask)State.LevelFilling, true, false, cancellationToken);

            Task lastLevelUpTask = Task.CompletedTask;

            // Pass 0 starts at the old progress and the other passes start at 0. The last pass
            // ends at the new progress and the others end at 1. With one level gained, from 0.6 to
            // 0.2: pass 0 fills 0.6→1 and starts LevelUp, and pass 1 fills 0→0.2.
            for (int i = 0; i <= levelDifference; i++)
            {
                float startProgression = i == 0 ? LevelHelper.GetLevelProgression(fromLevelData.NonCombatMastery, fromLevelData.WeaponMastery, fromLevelData.LevelData) : 0.0f;
                float endProgression = i == levelDifference ? LevelHelper.GetLevelProgression(playerLevelData.NonCombatMastery, playerLevelData.WeaponMastery, playerLevelData.LevelData) : 1.0f;


                if (endProgression - startProgression >= m_minPlaySfxProgression)
                {
                    m_ExpIncreaseSfx.Post(gameObject);
                }

                // Jumps to the start value, then animates to the end value, awaiting both.
                await m_levelUpFill.Dispatch(startProgression, true, cancellationToken);
                await m_levelUpFill.Dispatch(endProgression, cancellationToken: cancellationToken);

                if (i < levelDifference)
                {
                    m_dispatcher.Dispatch((UIEventMask)State.IsLastLevelUp, i == levelDifference - 1, false);
                    // LevelUp is not awaited and only the newest task is kept. Each new LevelUp
                    // cancels the previous one through the static canceller. The timeline plays
                    // only for the final gained level, and only if cancellation hasn't been
                    // requested.
                    lastLevelUpTask = LevelUp(fromLevelData.LevelData, i, i == levelDifference - 1 && !cancellationToken.IsCancellationRequested, cancellationToken);
                }
            }

            await lastLevelUpTask;

            m_dispatcher.Dispatch((UIEventMask)State.LevelFilling, false, false, cancellationToken);

            // Not awaited: Finalize waits for an event that the report dispatches after this
            // method returns.
            Finalize(playerLevelData.LevelData, cancellationToken);
        }

        private async Task LevelUp(global::Game.Character.Scripts.Level.BaseLevelData from, int i, bool playAnimation, CancellationToken cancellationToken)
        {  
            // Linked to the caller's token, so cancelling the sequence also cancels this level-up.
            var cancelScope = new UICancellationScope(cancellationToken);
            try
            {
                var previousCancel = m_levelUpCanceller;
                m_levelUpCanceller = cancelScope;

                if (previousCancel != null)
                {
                    previousCancel.Cancel();
                    // Waits until the earlier level-up has run its finally before changing any
                    // texts.
                    await UITaskUtils.WaitUntil(previousCancel.IsDisposed, cancelScope.Token);
                }

                if (playAnimation)
                {
                    m_levelUpAnimation.Stop();
                    m_levelUpAnimation.Play();

                    m_levelUpSfx.Post(gameObject);

                    // Holds the text update until OnLevelUp fires during the timeline.
                    await UITaskUtils.WaitForUnityEvent(m_onLevelUpSignal, cancelScope.Token);
                }

                // Shows the level reached after pass i: from.Level 5 with i = 0 shows 6.
                m_levelText.Set(i + from.Level + 1);

                // Added points add up across passes: 3 per level at i = 1 shows +6. Attribute
                // points per level are cast to int before multiplying, while skill points are
                // multiplied as floats and only cast for display.
                float attributesAdded = (int)from.AttributePointsPerLevel * (i + 1);
                float attributesFrom = from.AttributePoints;

                m_attribute.Set((int)attributesFrom);
                m_attributeAdded.Set((int)attributesAdded);

                float skillPointsFrom = from.SkillPoints;
                float skillPointsAdded = from.SkillPointsPerLevel * (i + 1);

                m_skillPoint.Set((int)skillPointsFrom);
                m_skillPointAdded.Set((int)skillPointsAdded);

                m_dispatcher.Trigger((UIEventMask)State.LevelUpTrigger);

                await m_dispatcher.Dispatch((UIEventMask)State.LevelUp, true, false, cancelScope.Token);

                // Keeps the scope alive until the timeline stops, so the next level-up waits for
                // it.
                await UITaskUtils.WaitUntil(() => m_levelUpAnimation.state != PlayState.Playing, cancelScope.Token);
            }
            finally
            {
                // Disposal lets a LevelUp waiting on IsDisposed carry on.
                cancelScope?.Dispose();
            }
        }

        /// <summary>
        /// Writes the final point totals only after the report signals the end of the sequence,
        /// then sets LevelUpFinished.
        /// </summary>
        private async Task Finalize(global::Game.Character.Scripts.Level.BaseLevelData to, CancellationToken cancellationToken)
        {
            await UITaskUtils.WaitForEvent(EndOfDayReportEvents.LEVELUP_ANIMATION_END, token: cancellationToken);

            m_attribute.Set(to.AttributePoints);
            m_skillPoint.Set(to.SkillPoints);

            await m_dispatcher.Dispatch((UIEventMask)State.LevelUpFinished, true, false, cancellationToken);
        }

        public void OnLevelUp()
        {
            m_onLevelUpSignal.Invoke();
        }
    }
}
