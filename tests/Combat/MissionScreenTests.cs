using System.Collections.Generic;
using System.Linq;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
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
using Oblelin.Game.Character;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.TurnReport;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using TMPro;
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
        /// The player's death by the claws of the mission's creature, which its wave waits to see
        /// killed, with the cloning charges a redeploy costs, shows the death screen; its return to
        /// base fails the mission, whose result shows.
        /// </summary>
        [Fact]
        public void ThePlayersDeathShowsTheDeathScreenWhoseReturnFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FightTests.Mission(out MissionConfig mission);
            var cloning = ECS.GetExistingSystem<CloningFacilitySystem>();
            cloning.ChangeCloningCharges(GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn);
            int charges = cloning.GetCurrentCloningCharges();

            PlayedGame.RunUntil(() => ui.CurrentScreen is DeathScreenUI && !ui.IsBusy);
            ((OblelinButton)TestGame.Get(ui.CurrentScreen, "m_returnBaseButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.Equal(charges, cloning.GetCurrentCloningCharges());
            PlayedGame.AssertCleanLog();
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
        /// A new game's base camp where the player, with the planks and wood of the world map's
        /// resource point, built the landing pad, the dormitory in the kiosk's aura, the kiosk, the
        /// headquarters, a generator, a battery and the lab from the build menu, landed the day's ship (its visitors housed),
        /// put a wood on the kiosk's shelf and started the first research at the lab.
        /// The end of the day that the return to base action starts on the world map shows the
        /// day's report page by page at the skip key: the level, the base's staff, visitors,
        /// energy and income (the rent and the shelf's sale), the research the lab completed that day, the
        /// production; once its flow ends, its previous and next buttons turn the pages and
        /// leaving it goes back to the HUD in the base camp, which shows the base's energy balance
        /// and what the battery stored.
        /// </summary>
        [Fact]
        public void TheEndOfTheDaysReportShowsTheDaysFiguresAndItsLeaveGoesBackToTheHud()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            (Entity kiosk, _) = Economy.MoneyTests.VisitorsHousedInTheAuraOf(1, 5, Activity.Shopping);
            Economy.Earn.Planks(2);
            BuildMenu.Build(2, 2, 11f, 9f);
            Entity lab = BuildMenu.Build(1, 2, 3f, 13f);
            var shop = BuildMenu.Interact<OpenShopUIInteractionExecutor>(kiosk);
            VisitorShopUI shelves = Hud.Window<VisitorShopUI>();
            var stacks = Hud.Stacks(shelves, "m_inventoryView");
            InventoryItemUI wood = Enumerable.Range(0, stacks.Count).Select(i => stacks[i].GetComponent<InventoryItemUI>())
                .First(stack => stack.Data.ItemConfigId == Economy.EconomyGame.Item("Wood").Id);
            ((OblelinButton)TestGame.Get(wood, "m_oblelinButton")).OnClick.Invoke();
            BuildMenu.Close(shop, shelves);
            ResearchHelper.StartResearch(lab, ObjectDatabase.Instance.GetObject<ResearchConfig>(new ConfigId { m_high = 15, m_low = 1 }));
            bool levelled = false;
            EventBus.AddListener(EndOfDayReportEvents.LEVELUP_ANIMATION_END, () => levelled = true);

            ScriptableObject.CreateInstance<ReturnToBaseActionConfig>().ExecuteAction();
            TripTests.ToTheDaysReport();
            var report = (EndOfDayReportUI)ui.CurrentScreen;
            string[] pages = { "LevelPage", "BasePage", "ResearchPage", "ProductionPage" };
            string[] Shown() => pages.Where(p => report.transform.Find(p).gameObject.activeSelf).ToArray();
            string Text(Component screen, string path) => screen.transform.Find(path).GetComponent<TMP_Text>().text;
            foreach (string page in pages)
            {
                PlayedGame.RunUntil(() => levelled && Shown().SequenceEqual(new[] { page }));
                Assert.Equal(new[] { page }, Shown());
                TripTests.Press(InputManager.UI.Skip);
            }

            Assert.Equal(new[] { "Level", "Base", "Research", "Production" }, Hud.Texts(report, "PageTabs/ListView"));
            // The generator's 10 for the lab's 4 and the dormitory's 2: all supplied, 4 stored of the battery's 50.
            Assert.Equal(new[] { "100%", "4", "50" }, new[] { "Efficiency", "Stored", "StorageSize" }.Select(text => Text(report, "BasePage/Energy/" + text)));
            // The two visitors' rent (30 each) and the kiosk's sale of the wood (its cost and a
            // fifth), which the chart counts among the others; the two visitors housed, no staff.
            PlayedGame.RunUntil(() => Text(report, "BasePage/Incomes/DailyIncome") == "72");
            Assert.Equal("72", Text(report, "BasePage/Incomes/DailyIncome"));
            Assert.Equal(new[] { "Rent", "83%", "Others", "17%" }, Hud.Texts(report, "BasePage/Incomes/Chart/Container"));
            Assert.Equal("2", Text(report, "BasePage/Visitor/VisitorCount"));
            Assert.Equal("0", Text(report, "BasePage/Employee/EmployeeCount"));
            // The lab's 10 points of the day completed the first research, which has no progress left to show.
            var done = (ResearchProgressView)((ListView)TestGame.Get(report.GetComponentInChildren<EndOfDayResearchReportUI>(true), "m_list"))[0];
            Assert.True(done.Data.State.HasFlag(ResearchState.Done));
            Assert.Equal("- / -", Text(done, "ProgressRatio"));
            PlayedGame.RunUntil(() => ((IUIProcess)TestGame.Get(report, "m_flowScope")).Finished);
            TestGame.Click(report, "PreviousPageButton");
            Assert.Equal(new[] { "ResearchPage" }, Shown());
            TestGame.Click(report, "NextPageButton");
            Assert.Equal(new[] { "ProductionPage" }, Shown());
            TripTests.Press(InputManager.UI.Cancel);
            PlayedGame.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            PlayedGame.RunUntil(() => Text(ui.CurrentScreen, "Energy/Storage") == "4");
            Assert.Equal(new[] { "+4", "4" }, new[] { "Balance", "Storage" }.Select(text => Text(ui.CurrentScreen, "Energy/" + text)));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A new game's day ended by its mission shows the report on the player; the pause's new
        /// game goes back to the title, whose Continue loads that day's autosave, its player made
        /// anew. That game's day, ended by the dungeon, shows its report on the loaded player. In
        /// each report the flow ends at the skip key with next turn, and the level page's views show
        /// the player's masteries.
        /// </summary>
        [Fact]
        public void TheDaysReportAfterAReturnToTheTitleShowsTheLoadedPlayersMasteries()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            FightTests.Mission(out _);
            FightTests.Win();
            Entity first = GameData.Instance.PlayerEntity;
            TheDaysReportOnThePlayer();
            Framework.HudTests.NewGameFromThePause(ui);
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            BaseCampLoadTests.Continue(SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0]);
            // The first game's player is another entity of the loaded world.
            Assert.NotEqual(first, GameData.Instance.PlayerEntity);
            Assert.True(ECS.Exists(first));

            FightTests.Mission(out _, PointOfInterestType.Dungeon);
            FightTests.Win();
            TheDaysReportOnThePlayer();
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The day's report after the mission's result, paged with the skip key to its next turn:
        /// its level page shows a row of the player's figures for each mastery; next turn goes back
        /// to the HUD.
        /// </summary>
        private static void TheDaysReportOnThePlayer()
        {
            TripTests.ToTheDaysReport();
            var report = (EndOfDayReportUI)UIManager.Instance.CurrentScreen;
            Entity player = GameData.Instance.PlayerEntity;
            TripTests.NextTurn(() =>
            {
                Rows(report.GetComponentInChildren<WeaponMasteriesView>(true), player, EnumTraits<WeaponType>.Values.Where(type => type != WeaponType.NONE));
                Rows(report.GetComponentInChildren<NonCombatMasteriesView>(true), player, EnumTraits<NonCombatMasteryType>.Values);
            });
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);
        }

        /// <summary>
        /// The mastery view is on the player, with a row for each of the types, each showing the
        /// player's figures of the view's data.
        /// </summary>
        private static void Rows<TData, TType>(MasteryCollectionView<TData, TType> view, Entity player, IEnumerable<TType> types)
            where TData : IMasteryData<TType> where TType : System.Enum
        {
            Assert.Equal(player, TestGame.Get(view, "m_target"));
            var rows = (Dictionary<TType, ViewUI<MasteryUIData>>)TestGame.Get(view, "m_instances");
            Assert.Equal(types, rows.Keys);
            foreach ((TType type, ViewUI<MasteryUIData> row) in rows)
            {
                MasteryUIData shown = row.Data, expected = MasteryDataHelper.GetMasteryUIData(view.Data, player, type);
                Assert.Equal((expected.Level, expected.CurrentLevelPoints, expected.ToNextLevelPoints), (shown.Level, shown.CurrentLevelPoints, shown.ToNextLevelPoints));
                Assert.Equal(expected.BonusDict, shown.BonusDict);
            }
        }
    }
}
