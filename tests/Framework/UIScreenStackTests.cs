/*
 * Tests drive the UI manager's screen stack and the modal window containers, then check the
 * current screen, stack size, focus and the game log. Each screen test opens a FrameworkScope with
 * `using`, opens the title or HUD with SetScreen, and acts through button clicks or direct calls.
 * It waits on IsBusy with RunUntil before asserting, because transitions finish over frames. The
 * window tests add throwaway window prefabs to the shipped UIWindowConfig and register undo steps
 * that restore it. The config test works on its own fresh config instead.
 */
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Oblelin.Tests.Framework
{
    public class UIScreenStackTests
    {
        /// <summary>
        /// The title opens as the game's start sets it; its settings button stacks the settings
        /// window; cancel goes back to the title.
        /// </summary>
        [Fact]
        public void SettingsOpenOverTheTitleAndCancelGoesBack()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            var current = new List<UIScreen>();
            // Subscribing before the first SetScreen puts the title at index 0 of this list. The
            // settings window is then expected at index 1, and the title again as the last entry
            // after cancel.
            ui.CurrentScreenChanged += current.Add;
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>(TransitionType.Sequential));

            TestGame.Click(title, "SettingsButton");
            // The click only starts a transition, so CurrentScreen could still be the title until
            // IsBusy clears.
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            Assert.IsType<SettingOptionsWindowUI>(ui.CurrentScreen);
            // A size of 2 shows that settings was stacked over the title rather than replacing it.
            Assert.Equal(2, ui.StackSize);

            // A cancel with no event data pops the top screen, as the following asserts check.
            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(title, ui.CurrentScreen);
            Assert.Equal(1, ui.StackSize);
            Assert.IsType<SettingOptionsWindowUI>(current[1]);
            Assert.Same(title, current[current.Count - 1]);
            // Errors that the engine logs instead of throwing would not fail the test, so the log
            // text is searched for them.
            Assert.DoesNotContain("Exception:", TestGame.Log);
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        /// <summary>
        /// The title's credits scroll to their end and go back to the title.
        /// </summary>
        [Fact]
        public void CreditsFromTheTitleEndBackOnTheTitle()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>(TransitionType.Sequential));

            TestGame.Click(title, "CreditsButton");
            // This wait proves the credits actually became current. A single wait for the title
            // would pass at once, since the title is already current.
            FrameworkScope.RunUntil(() => ui.CurrentScreen is GameCreditScreen);
            FrameworkScope.RunUntil(() => ui.CurrentScreen == title && !ui.IsBusy);

            Assert.Equal(1, ui.StackSize);
            Assert.DoesNotContain("Exception:", TestGame.Log);
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        /// <summary>
        /// The credits a story action opens over the HUD end on the thanks screen, whose button
        /// goes back to the HUD.
        /// </summary>
        [Fact]
        public void TheCreditsActionEndsOnTheThanksScreenThatGoesBackToTheHud()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            // Registering the destroy with Undo removes the action's object when the scope is
            // disposed, even if an assert fails first.
            var action = new GameObject("Credits").AddComponent<CreditsActionLogic>();
            scope.Undo(() => Object.Destroy(action.gameObject));

            action.ExecuteAction();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is ThanksForPlayingUI && !ui.IsBusy);
            TestGame.Click(ui.CurrentScreen, "Button");
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(hud, ui.CurrentScreen);
            Assert.Equal(1, ui.StackSize);
            Assert.DoesNotContain("Exception:", TestGame.Log);
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        /// <summary>
        /// Covers three cases: a push of the type already current, a TryPush refused while the
        /// title is current, and a TryPush refused during an unfinished transition.
        /// </summary>
        [Fact]
        public void PushesAreRefusedWhileBusyOrFromAnotherScreen()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>());

            TitleMenuUI again = null;
            // Pushing the type that is already current hands back the existing title through
            // onOpen and leaves one entry on the stack.
            FrameworkScope.Pump(ui.Push<TitleMenuUI>(onOpen: screen => again = screen));
            Assert.Same(title, again);
            Assert.Equal(1, ui.StackSize);

            Assert.False(ui.TryPush<MainHUD, SettingOptionsWindowUI>());
            // This push is not pumped, so the manager is still busy when TryPush runs on the next
            // line.
            ui.Push<SettingOptionsWindowUI>();
            bool closed = false;
            // A refused push still invokes onClose, which lets callers clean up.
            Assert.False(ui.TryPush<MainHUD>(onClose: () => closed = true));
            Assert.True(closed);
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            // Two entries mean only the settings push landed on the title; the refused MainHUD
            // push added nothing.
            Assert.Equal(2, ui.StackSize);
        }

        [Fact]
        public void AScreenWithNoPrefabIsLoggedAndNotPushed()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>());

            // With no prefab for the type, Push completes with null instead of throwing, and the
            // title stays current.
            Assert.Null(FrameworkScope.Pump(ui.Push<UnshippedScreen>()));

            Assert.Contains($"Could not find prefab for screen of type {typeof(UnshippedScreen)}", TestGame.Log);
            Assert.IsType<TitleMenuUI>(ui.CurrentScreen);
        }

        /// <summary>
        /// Declared only here, so no window config holds a prefab for it.
        /// </summary>
        private class UnshippedScreen : UIScreen
        {
        }

        /// <summary>
        /// A widget hidden before it was ever shown is hidden once; hiding it again, as a HUD does
        /// each frame, does nothing.
        /// </summary>
        [Fact]
        public void AWidgetHiddenBeforeItShowsIsHiddenOnce()
        {
            // Runs without a scope, so the widget's object is destroyed by hand at the end.
            TestGame.Start();
            var widget = new GameObject("Widget").AddComponent<UIWidget>();
            int hidden = 0;
            widget.Hidden += () => hidden++;

            widget.HideInstant();
            widget.HideInstant();
            // One frame lets the widget run its start-up. The hidden count must stay 1 even after
            // both HideInstant calls.
            TestGame.RunFrames();

            Assert.Equal(1, hidden);
            Assert.True(widget.HasInited);
            Assert.False(widget.gameObject.activeSelf);
            Object.Destroy(widget.gameObject);
        }

        /// <summary>
        /// Closing a window behind the focused one leaves the focused one focused.
        /// </summary>
        [Fact]
        public void ClosingABackWindowKeepsTheFocusedOne()
        {
            using var scope = new FrameworkScope();
            WindowsOnTheTitle(scope, Window<BackWindow>(), Window<FrontWindow>());
            var focused = new List<UIModalWindow>();
            // The event is static and outlives the scope, so Undo unsubscribes the handler. The
            // local function can be named before its declaration.
            ModalWindowContainer.OnFocusedWindowChanged += Focus;
            scope.Undo(() => ModalWindowContainer.OnFocusedWindowChanged -= Focus);
            void Focus(ModalWindowContainer container, UIModalWindow window) => focused.Add(window);

            BackWindow back = FrameworkScope.Pump(ModalWindowContainer.AddWindowToCurrentContainer<BackWindow>());
            FrontWindow front = FrameworkScope.Pump(ModalWindowContainer.AddWindowToCurrentContainer<FrontWindow>());
            // The back window is removed while the front one holds focus, so the focus should not
            // move.
            FrameworkScope.Pump(ModalWindowContainer.RemoveWindowFromCurrentContainer(back));

            Assert.Same(front, ModalWindowContainer.CurrentFocusWindow);
            // The last focus event must name the front window, so no stray change fired after the
            // removal.
            Assert.Same(front, focused[focused.Count - 1]);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// Closing the newest of three windows gives the focus back to the one focused before it.
        /// </summary>
        [Fact]
        public void ClosingTheNewestWindowFocusesThePreviousOne()
        {
            using var scope = new FrameworkScope();
            WindowsOnTheTitle(scope, Window<BackWindow>(), Window<FrontWindow>(), Window<NewestWindow>());

            FrameworkScope.Pump(ModalWindowContainer.AddWindowToCurrentContainer<BackWindow>());
            FrontWindow front = FrameworkScope.Pump(ModalWindowContainer.AddWindowToCurrentContainer<FrontWindow>());
            NewestWindow newest = FrameworkScope.Pump(ModalWindowContainer.AddWindowToCurrentContainer<NewestWindow>());
            // With back, front and newest open, removing newest should hand focus to front, not
            // back.
            FrameworkScope.Pump(ModalWindowContainer.RemoveWindowFromCurrentContainer(newest));

            Assert.Same(front, ModalWindowContainer.CurrentFocusWindow);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// A window container on the title screen, with the given windows added to the shipped window config.
        /// </summary>
        private static void WindowsOnTheTitle(FrameworkScope scope, params UIModalWindow[] added)
        {
            UIManager ui = scope.UI();
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>());
            var windows = new GameObject("Windows");
            // The object stays inactive while the container is added, so Unity delays its Awake
            // until m_screen is set. The container therefore starts with the title as its screen.
            windows.SetActive(false);
            TestGame.Set(windows.AddComponent<ModalWindowContainer>(), "m_screen", title);
            windows.SetActive(true);
            // The count is taken before appending, so undo can remove exactly the added windows by
            // range.
            List<UIModalWindow> config = UIWindowConfig.Instance.Windows as List<UIModalWindow>;
            int shipped = config.Count;
            config.AddRange(added);
            // Awake and enable are run again so the config handles the list with the test windows
            // in it.
            ScriptRunner.AwakeAndEnable(UIWindowConfig.Instance);
            scope.Undo(() =>
            {
                // Restores the shipped list and reruns the config, so later tests see it
                // unchanged.
                config.RemoveRange(shipped, added.Length);
                ScriptRunner.AwakeAndEnable(UIWindowConfig.Instance);
                Object.Destroy(windows);
            });
        }

        private static T Window<T>() where T : UIModalWindow
        {
            // Each prefab is named after its window type and holds the window with a Button and a
            // CanvasGroup. These fill the window's two private fields from the same prefab.
            var prefab = PlayerHost.NewPrefab(typeof(T).Name);
            var window = prefab.AddComponent<T>();
            TestGame.Set(window, "m_awakeTouchButton", prefab.AddComponent<Button>());
            TestGame.Set(window, "m_contentCanvasGroup", prefab.AddComponent<CanvasGroup>());
            return window;
        }

        private class BackWindow : UIModalWindow
        {
        }

        private class FrontWindow : UIModalWindow
        {
        }

        private class NewestWindow : UIModalWindow
        {
        }

        [Fact]
        public void TheFirstScreenOfATypeInTheConfigWins()
        {
            // A fresh config instance is built here, so the shipped one needs no undo.
            TestGame.Start();
            var first = PlayerHost.NewPrefab("First").AddComponent<MainHUD>();
            var second = PlayerHost.NewPrefab("Second").AddComponent<MainHUD>();
            var config = ScriptableObject.CreateInstance<UIWindowConfig>();
            // Two MainHUD prefabs under one type: the lookup must return the first, and a log line
            // beginning "Two screens_" reports the duplicate.
            TestGame.Set(config, "m_screens", new List<UIScreen> { first, second });

            ScriptRunner.AwakeAndEnable(config);

            Assert.True(config.TryGetScreenPrefab(out MainHUD found));
            Assert.Same(first, found);
            Assert.Contains("Two screens_", TestGame.Log);
        }
    }
}
