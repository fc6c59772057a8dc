/*
 * Runs the end-of-day report screen, a set of tabbed pages that the player steps through before
 * the next turn. Pages are filtered by unlock requirements. Showing the screen hides every page,
 * resets the state flags, starts waiting for the level-up animation to end, and selects the first
 * page. Once shown, an async flow advances one page per Skip input, waits for that level-up wait
 * to finish, then raises FinishedFlow. Cancel only passes on to the next turn after the flow has
 * finished. Page selection drives visibility, the level-up and the previous/next flags.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Game.UI
{
    public class EndOfDayReportUI : UIScreen, IUICustomEventProvider
    {
        /// <summary>
        /// These are single-bit values from 1 &lt;&lt; 20 upward, offered to the dispatcher through
        /// AdditionalEvents as this screen's own events.
        /// </summary>
        private enum State
        {
            HasPreviousPage = 1 << 20,
            HasNextPage = 1 << 21,
            HasLevelUp = 1 << 22,
            FinishedFlow = 1 << 23,
            SinglePage = 1 << 24
        }
        
        [Serializable]
        private struct ReportPage
        {
            public LocalizedString Name;
            public UIWidget Page;
            public UIObjectUnlockConfig[] Requirements;
        }
        
        public Type AdditionalEvents => typeof(State);

        [SerializeField] private ReportPage[] m_pages;
        [SerializeField] private OblelinSelectionGroup m_pageTabs;

        private SelectionList<ReportPage> m_pageSelection;
        private UnityEvent m_onNextTurn = new UnityEvent();
        public UnityEvent OnNextTurn => m_onNextTurn;

        [SerializeField] private AK.Wwise.Event m_nextPageSfx;
        [SerializeField] private AK.Wwise.Event m_exitReportSfx;
        
        private IUIProcess m_flowScope = UICancellationScope.Empty;
        private IUIProcess m_waitForLevelEnd = UICancellationScope.Empty;
        
        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            
            // Hide pages
            foreach (var page in m_pages)
            {
                page.Page.HideInstant();
            }
            
            // FinishedFlow must start false, because OnSelectPage only begins a level-up while it
            // is inactive.
            m_dispatcher.Dispatch(State.HasLevelUp, false, true);
            m_dispatcher.Dispatch(State.FinishedFlow, false, true);

            _ = WaitForLevelEnd();
            
            // Setup selection list
            m_pageSelection = new SelectionList<ReportPage>(m_pages.Where(p =>
            {
                // A page is kept if it has no requirements or if at least one of its requirements
                // is unlocked.
                if (p.Requirements.Length == 0)
                {
                    return true;
                }
                foreach (var requirement in p.Requirements)
                {
                    if (requirement.IsUnlocked())
                    {
                        return true;
                    }
                }
                return false;
            }));
            
            m_dispatcher.Dispatch(State.SinglePage, m_pageSelection.Count <= 1, true);
            
            // A new selection list is built on every show, so this handler is attached once per
            // list and does not pile up.
            m_pageSelection.OnSelect += OnSelectPage;
            m_pageSelection.SetSetupOverride((component, page) =>
            {
                component.ISetup(page.Name);
            });
            m_pageTabs.Setup(m_pageSelection);
            
            // Setup player data, before the first page whose level-up can start at once on it
            gameObject.ISetup(Singleton<GameData>.Instance.PlayerEntity, SetupParameter.Broadcast());

            m_pageSelection.SelectFirst();
        }

        protected override void OnShown()
        {
            base.OnShown();
            _= EndOfDayReportFlow().UnityDebugCatch();
        }
        
        private void OnDisable()
        {
            m_flowScope.Cancel();
        }

        private void OnApplicationQuit()
        {
            m_flowScope.Cancel();
        }
        
        private async Task EndOfDayReportFlow()
        {
            // Installs a fresh scope, then cancels and awaits the previous flow, so only one flow
            // runs at a time. OnDisable and quitting cancel it through m_flowScope.
            using var cancelScope = new UICancellationScope();
            var previousScope = m_flowScope;
            m_flowScope = cancelScope;
            await previousScope.CancelWait();
            
            // Wait until player skips one page at a time
            while (m_pageSelection.SelectedIndex < m_pageSelection.Count - 1)
            {
                // Each Skip press advances exactly one page; stepping back with PreviousPage means
                // more presses before the loop ends.
                await UITaskUtils.WaitForInput(Input.InputManager.UI.Skip, cancelScope.Token);
                m_pageSelection.SelectNext(false);
                m_nextPageSfx.Post(gameObject);
            }
            
            // Wait for level up to ends
            await UITaskUtils.WaitUntil(() => m_waitForLevelEnd.Finished, cancelScope.Token);

            await m_dispatcher.Dispatch(State.FinishedFlow, true, false, cancelScope.Token);
        }
        
        private async Task WaitForLevelEnd()
        {
            using var scope = new UICancellationScope();
            m_waitForLevelEnd = scope;
            await UITaskUtils.WaitForEvent(EndOfDayReportEvents.LEVELUP_ANIMATION_END, token: scope.Token);
        }

        private void OnSelectPage(int page, bool instant)
        {
            for (var p = 0; p < m_pageSelection.Count; ++p)
            {
                // Shows only the selected page and hides the rest, animated unless instant.
                var task = m_pageSelection[p].Page.SetVisibility(page == p, instant);
                
                // Level up page selected
                if (page == p && m_pageSelection[p].Page is EndOfDayLevelReportUI levelPage)
                {
                    // Don't level up if previous levelup was shown
                    if (!m_dispatcher.State.IsActive(State.FinishedFlow))
                    {
                        // The level-up begins once the page's visibility change completes, and its
                        // errors are logged.
                        task.UnityContinueWith(() => levelPage.DoLevelUp().UnityDebugCatch());
                    }
                }
            }

            m_dispatcher.Dispatch(State.HasPreviousPage, page > 0, instant);
            m_dispatcher.Dispatch(State.HasNextPage, page < m_pageSelection.Count - 1, instant);
        }

        public void NextPage()
        {
            if (m_pageSelection.SelectedIndex < m_pageSelection.Count - 1)
            {
                m_pageSelection.Select(m_pageSelection.SelectedIndex + 1, false);
            }
        }
        
        public void PreviousPage()
        {
            if (m_pageSelection.SelectedIndex > 0)
            {
                m_pageSelection.Select(m_pageSelection.SelectedIndex - 1, false);
            }
        }

        public void NextTurn()
        {
            m_onNextTurn.Invoke();
        }

        /// <summary>
        /// Leaving is ignored until the flow scope reports finished; then the exit sound plays and
        /// OnNextTurn is raised.
        /// </summary>
        protected override void OnCancel()
        {
            if (m_flowScope.Finished)
            {
                m_exitReportSfx.Post(gameObject);
                NextTurn();
            }
        }
    }
}
