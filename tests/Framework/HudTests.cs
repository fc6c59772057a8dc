using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.App;
using Oblelin.Game.Handbook;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Promotion;
using Oblelin.Game.UI.Quest;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Combat;
using Oblelin.Tests.SaveLoad;
using TMPro;
using UnityEngine;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Framework
{
    /// <summary>
    /// The screens the HUD's inputs open.
    /// </summary>
    public class HudTests
    {
        /// <summary>
        /// The pause input over the HUD stops the game's time; resume gives it back. Its new game,
        /// confirmed in the double choice window, goes back to the title menu.
        /// </summary>
        [Fact]
        public void PauseResumesAndItsNewGameGoesBackToTheTitle()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());

            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            TestGame.Click(ui.CurrentScreen, "ResumeButton");
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            Assert.Same(hud, ui.CurrentScreen);
            Assert.Equal(1f, UnityEngine.Time.timeScale);

            NewGameFromThePause(ui);

            Assert.Equal(1, ui.StackSize);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A new game begun from the title; the pause's Quit asks in the double choice window, which
        /// shows its question and both buttons' labels; its cancel goes back to the pause menu, the
        /// game still running.
        /// </summary>
        [Fact]
        public void ThePausesQuitAsksAndItsCancelKeepsTheGameRunning()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            UIScreen pause = Pause();

            TestGame.Click(pause, "QuitButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DoubleChoiceWindow && !ui.IsBusy);
            AssertShowsItsTexts(ui.CurrentScreen);
            TestGame.Click(ui.CurrentScreen, "CancelButton");
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(pause, ui.CurrentScreen);
            Assert.False(AppHelper.Quitting);
            Assert.True(Application.isPlaying);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The world map scene stays loaded, hidden, when its screen goes; in the new game the
        /// pause menu begins, the HUD's world map key shows it again over the new game's world.
        /// </summary>
        [Fact]
        public void TheWorldMapShowsTheNewGamesWorldAfterThePausesNewGame()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            OpenWorldMap();
            TestGame.Click(ui.CurrentScreen, "ExitButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            NewGameFromThePause(ui);
            PlayedGame.NewGameInTheBaseCamp();
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());

            OpenWorldMap();
            ContinentData continent = WorldMapData.Instance.Continents[GameConfiguration.Instance.WorldMap.BasePoI.Continent];
            Assert.True(WorldMapLogic.Instance.TryGetContinentLogic(continent, out _));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The world map's point panel, on a clicked point: its back button keeps the map; its loadout
        /// button opens the player's character screen on the loadout tab over the map, which cancel
        /// closes back to the map.
        /// </summary>
        [Fact]
        public void TheWorldMapsPointPanelOpensTheLoadout()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            OpenWorldMap();
            UIScreen screen = ui.CurrentScreen;
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config.Type == PointOfInterestType.Mission, out PointOfInterestData poi));
            FightTests.ClickMarker((WorldMapUI)screen, poi);

            TestGame.Click(screen, "PointOfInterestInfoLogic/BackToPoIButton");
            TestGame.Click(screen, "PointOfInterestInfoLogic/LoadoutButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewMainUI && !ui.IsBusy);
            var tabs = (SelectionList<OverviewMainUI.TabIndex>)TestGame.Get(ui.CurrentScreen, "m_tabSelection");
            Assert.Equal(OverviewMainUI.TabIndex.Loadout, tabs.Selected);
            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(screen, ui.CurrentScreen);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// The pause input over the HUD, then its new game confirmed in the double choice window,
        /// back to the title menu.
        /// </summary>
        internal static void NewGameFromThePause(UIManager ui)
        {
            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
            UIScreen pause = ui.CurrentScreen;
            bool closed = false;
            pause.Closed += () => closed = true;
            TestGame.Click(pause, "NewGameButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DoubleChoiceWindow && !ui.IsBusy);
            AssertShowsItsTexts(ui.CurrentScreen);
            TestGame.Click(ui.CurrentScreen, "ConfirmButton");
            // The title's set ends while the screens under it are still being stored, side by
            // side; the pause menu is gone once it has closed.
            FrameworkScope.RunUntil(() => ui.CurrentScreen is TitleMenuUI && !ui.IsBusy && closed);
        }

        /// <summary>
        /// The player presses the cancel key over the HUD: the pause menu opens; its resume button
        /// goes back to the HUD.
        /// </summary>
        internal static void PauseWithTheCancelKey()
        {
            UIManager ui = UIManager.Instance;
            UIScreen pause = Pause();
            // Out of a mission, the pause offers no leave mission.
            Assert.False(pause.transform.Find("LeaveMissionButton").gameObject.activeSelf);
            TestGame.Click(pause, "ResumeButton");
            PlayedGame.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
        }

        /// <summary>
        /// The player presses the cancel key over the HUD: the pause menu opens.
        /// </summary>
        private static UIScreen Pause()
        {
            UIManager ui = UIManager.Instance;
            PlayedGame.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            TripTests.Press(InputManager.UI.Cancel);
            PlayedGame.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
            Assert.IsType<PauseMenuUI>(ui.CurrentScreen);
            return ui.CurrentScreen;
        }

        /// <summary>
        /// The double choice window's question and its confirm and cancel buttons' labels, as their
        /// texts show them, are not empty.
        /// </summary>
        private static void AssertShowsItsTexts(UIScreen window)
        {
            foreach (string target in new[] { "ContentParamsManager", "ConfirmButton", "CancelButton" })
            {
                Assert.False(string.IsNullOrEmpty(window.transform.Find(target).GetComponent<TextMeshProUGUI>().text), target);
            }
        }

        private static void OpenWorldMap()
        {
            InputManager.UI.WorldMap.SetValue(1f);
            InputManager.UI.WorldMap.SetValue(0f);
            FrameworkScope.RunUntil(() => UIManager.Instance.CurrentScreen is WorldMapUI map && (bool)TestGame.Get(map, "m_sceneLoaded") && (bool)TestGame.Get(map, "m_interactable"));
            Assert.IsType<WorldMapUI>(UIManager.Instance.CurrentScreen);
        }

        /// <summary>
        /// The HUD's overview button opens the overview menu on its entrance; each tab opens its
        /// screen over the menu (the quests, the ranks, the handbook, the character); cancel
        /// closes the overview back to the HUD.
        /// </summary>
        [Fact]
        public void TheOverviewButtonAndItsTabsOpenTheirScreens()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());

            ((OblelinButton)TestGame.Get(hud.GetComponentInChildren<MenuButtonGroup>(), "m_overviewButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewEntranceUI && !ui.IsBusy);
            var menu = ui.GetComponentInChildren<OverviewMenuUI>();
            Open<QuestUI>(menu, OverviewMenuUI.Category.Quest);
            Open<PromotionScreenUI>(menu, OverviewMenuUI.Category.Promotion);
            Assert.Equal(PromotionSystemConfiguration.Instance.PromotionConfigs.Count, ui.CurrentScreen.GetComponentsInChildren<PromotionRankCardUI>().Length);
            Open<HandbookMainUI>(menu, OverviewMenuUI.Category.Handbook);
            Open<OverviewMainUI>(menu, OverviewMenuUI.Category.Character);
            Assert.Equal(3, ui.StackSize);
            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(hud, ui.CurrentScreen);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        private static void Open<T>(OverviewMenuUI menu, OverviewMenuUI.Category category) where T : UIScreen
        {
            TestGame.Click(menu, category + "Button");
            FrameworkScope.RunUntil(() => UIManager.Instance.CurrentScreen is T && !UIManager.Instance.IsBusy);
        }
    }
}
