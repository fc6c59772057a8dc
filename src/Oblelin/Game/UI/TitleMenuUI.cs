/*
 * Title screen that starts title music after a delay and opens the other front-end screens. Each
 * show dispatches two flags: HasStart, which is false only before the first completed show, and
 * Skip, which is reset to false. A first cancel only sets Skip, and a second cancel runs the
 * normal cancel. An asynchronous save scan dispatches IsEmpty when no slot holds a save file.
 * Every pushed screen gets a cancel override that plays its cancel sound and pops back in
 * parallel.
 */
using System.Collections;
using System.Threading.Tasks;
using AK.Wwise;
using Oblelin.Game.App;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.SaveLoad;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TitleMenuUI : WorldSpaceUIScreen, IUIEnumEventProvider<TitleMenuUI.TitleState>
    {
        /// <summary>
        /// Bit flags dispatched to the UI: HasStart is bit 0 and Skip is bit 1.
        /// </summary>
        [System.Flags]
        public enum TitleState
        {
            HasStart = 1 << 0,
            Skip = 1 << 1
        }
        /// <summary>
        /// Set after the first OnShown and not reset here, so only the first show dispatches
        /// HasStart as false.
        /// </summary>
        private bool m_hasStart = false;
        [SerializeField] private AK.Wwise.Event m_startTitleMusic;
        [SerializeField]
        private float m_delaySeconds;

        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// IsEmpty is added to the built-in events so RefreshStartButtonText can dispatch it.
        /// </summary>
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.IsEmpty;

        protected override void OnBeforeShow()
        {
            base.OnBeforeShow();
            m_dispatcher.DispatchFlag<TitleState>(TitleState.HasStart, m_hasStart);
            m_dispatcher.DispatchFlag(TitleState.Skip, false);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // Not awaited: the save scan completes on its own and updates IsEmpty when done, while
            // the show continues.
            RefreshStartButtonText();
            StartCoroutine(DelayMusicStart());
        }

        protected override void OnShown()
        {
            base.OnShown();
            m_hasStart = true;
            MonoSingleton<UIManager>.Instance.PrepareUIScenes();
        }

        IEnumerator DelayMusicStart()
        {
            // WaitForSeconds uses scaled time, so the delay stretches or stalls with
            // Time.timeScale.
            yield return new WaitForSeconds(m_delaySeconds);
            MonoSingleton<UISoundManager>.Instance.PostEvent(m_startTitleMusic);
        }

        protected override void OnCancel()
        {
            // Two-step cancel: the first press only raises Skip and returns, and once Skip is set
            // the next press reaches the base cancel; Skip is reset on every show.
            if (!m_dispatcher.State.IsActive(TitleState.Skip))
            {
                m_dispatcher.DispatchFlag(TitleState.Skip, true);
                return;
            }

            base.OnCancel();
        }

        public void StartGame()
        {
            ConfigId zoneId = SingletonScriptableObject<GameConfiguration>.Instance.StartZone;
            SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(zoneId);
            // The pushed screen's cancel is overridden to play its cancel sound and pop in
            // parallel back to this screen.
            MonoSingleton<UIManager>.Instance.Push<CharacterCustomizationScreen>(TransitionType.Parallel,
                                              screen =>
                                              {
                                                  screen.SetCancelOverride(() =>
                                                  {
                                                      screen.PlayScreenCancelSfx();
                                                      MonoSingleton<UIManager>.Instance.PopScreen(PopTransitionType.Parallel);
                                                  });
                                              });
        }

        public void ContinueGame()
        {
            MonoSingleton<UIManager>.Instance.Push<CharacterSlotScreenUI>(TransitionType.Parallel, screen =>
            {
                screen.SetCancelOverride(() =>
                {
                    screen.PlayScreenCancelSfx();
                    MonoSingleton<UIManager>.Instance.PopScreen(PopTransitionType.Parallel);
                });
            });
        }

        public void OpenSettings()
        {
            MonoSingleton<UIManager>.Instance.Push<SettingOptionsWindowUI>(TransitionType.Parallel, screen =>
            {
                screen.SetCancelOverride(() => {
                    screen.PlayScreenCancelSfx();
                    // Unlike the other pushed screens, settings call ResetAll before the pop.
                    screen.ResetAll();
                    MonoSingleton<UIManager>.Instance.PopScreen(PopTransitionType.Parallel);
                });
            });
        }

        public void OpenCredits()
        {
            MonoSingleton<UIManager>.Instance.Push<GameCreditScreen>(TransitionType.Parallel,
                                              screen =>
                                              {
                                                  // Credits are configured as not the game end,
                                                  // returning to the title menu and skippable.
                                                  screen.SetGameEnd(false);
                                                  screen.SetBackToTitleMenu(true);
                                                  screen.SetAllowSkip(true);
                                                  screen.SetCancelOverride(() =>
                                                  {
                                                      screen.PlayScreenCancelSfx();
                                                      MonoSingleton<UIManager>.Instance.PopScreen(PopTransitionType.Parallel);
                                                  });
                                              });
        }

        public void QuitGame()
        {
            AppHelper.Quit();
        }

        private async Task RefreshStartButtonText()
        {
            SavefileManager fileManager = Singleton<SaveManager>.Instance.FileManager;
            await fileManager.Refresh();
            bool hasSaveFile = false;
            // Stops at the first slot with at least one save; for example, slots with 0 and 2
            // files give hasSaveFile true, and IsEmpty is then dispatched as false.
            foreach (var pair in Singleton<SaveManager>.Instance.FileManager.SaveSlots)
            {
                if (pair.Value.Savefiles.Count > 0)
                {
                    hasSaveFile = true;
                    break;
                }
            }

            await m_dispatcher.Dispatch(UIEvent.IsEmpty, !hasSaveFile, true);
        }
    }
}
