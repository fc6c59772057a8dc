using System.Linq;
using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.Research;
using Oblelin.Game.TurnReport;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The death screen and the pause's leave of the shipped mission a new game starts from its world
    /// map (its result and the end of the day: TripTests), and the day's report that the end of the
    /// day shows.
    /// </summary>
    public class MissionScreenTests
    {
        /// <summary>
        /// The player's death by the creatures' claws in the dungeon, with the cloning charges a
        /// redeploy costs, shows the death screen; its return to base fails the mission, whose result
        /// shows.
        /// </summary>
        [Fact]
        public void ThePlayersDeathShowsTheDeathScreenWhoseReturnFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FightTests.Mission(out MissionConfig mission, PointOfInterestType.Dungeon);
            var cloning = ECS.GetExistingSystem<CloningFacilitySystem>();
            cloning.ChangeCloningCharges(GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn);
            int charges = cloning.GetCurrentCloningCharges();

            PlayedGame.RunUntil(() => ui.CurrentScreen is DeathScreenUI && !ui.IsBusy);
            ((OblelinButton)TestGame.Get(ui.CurrentScreen, "m_returnBaseButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.Equal(charges, cloning.GetCurrentCloningCharges());
            // Hidden before the scene goes, the result screen lets go of the any key input.
            FrameworkScope.Pump(ui.PopScreen());
        }

        /// <summary>
        /// The pause menu's leave mission button, in the mission with its wave's creature alive, fails
        /// it and shows its result; the mission's zone unloaded with its creature, nothing is logged.
        /// </summary>
        [Fact]
        public void ThePausesLeaveMissionFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FightTests.Mission(out MissionConfig mission);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
            TestGame.RunFrames(10);

            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
            TestGame.Click(ui.CurrentScreen, "LeaveMissionButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            FrameworkScope.Pump(ui.PopScreen());
            FightTests.LeaveMission();
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The end of the day that the return to base action starts on the world map, the lab the
        /// player built from the build menu researching, shows the day's report page by page at the skip key: the level, the
        /// base's staff, visitors, energy and income, the research the lab advanced that day, the
        /// production; once its flow ends, its previous and next buttons turn the pages and leaving it
        /// goes back to the HUD in the base camp.
        /// </summary>
        [Fact]
        public void TheEndOfTheDaysReportShowsItsPagesAndItsLeaveGoesBackToTheBase()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            Entity lab = Oblelin.Tests.BaseBuilding.ResearchTests.PoweredLab();
            var basics = ObjectDatabase.Instance.GetObject<ResearchConfig>(new ConfigId { m_high = 15, m_low = 1 });
            ResearchHelper.StartResearch(lab, basics);
            bool levelled = false;
            EventBus.AddListener(EndOfDayReportEvents.LEVELUP_ANIMATION_END, () => levelled = true);

            ScriptableObject.CreateInstance<ReturnToBaseActionConfig>().ExecuteAction();
            PlayedGame.RunUntil(() => TripTests.Press(InputManager.UI.AnyKey) && ui.CurrentScreen is EndOfDayReportUI && !ui.IsBusy);
            var report = (EndOfDayReportUI)ui.CurrentScreen;
            string[] pages = { "LevelPage", "BasePage", "ResearchPage", "ProductionPage" };
            string[] Shown() => pages.Where(p => report.transform.Find(p).gameObject.activeSelf).ToArray();
            foreach (string page in pages)
            {
                PlayedGame.RunUntil(() => levelled && Shown().SequenceEqual(new[] { page }));
                Assert.Equal(new[] { page }, Shown());
                TripTests.Press(InputManager.UI.Skip);
            }

            Transform basePage = report.transform.Find("BasePage");
            Assert.True(TurnReportManager.Instance.TryGetData(out TurnReportEnergyData energy));
            Assert.Equal(energy, basePage.GetComponentInChildren<EndOfDayEnergyView>(true).Data);
            Assert.True(basePage.GetComponentInChildren<EndOfDayEmployeeView>(true).HasData && basePage.GetComponentInChildren<EndOfDayIncomeView>(true).HasData);
            var research = (ListView)TestGame.Get(report.GetComponentInChildren<EndOfDayResearchReportUI>(true), "m_list");
            Assert.Equal(1, research.Count);
            ResearchViewData advanced = ((ResearchProgressView)research[0]).Data;
            // The lab's 10 points of the day completed it.
            Assert.Equal(basics, advanced.Config);
            Assert.True(advanced.State.HasFlag(ResearchState.Done));
            PlayedGame.RunUntil(() => ((IUIProcess)TestGame.Get(report, "m_flowScope")).Finished);
            TestGame.Click(report, "PreviousPageButton");
            Assert.Equal(new[] { "ResearchPage" }, Shown());
            TestGame.Click(report, "NextPageButton");
            Assert.Equal(new[] { "ProductionPage" }, Shown());
            TripTests.Press(InputManager.UI.Cancel);
            PlayedGame.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            PlayedGame.AssertCleanLog();
        }
    }
}
