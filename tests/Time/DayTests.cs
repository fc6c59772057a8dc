using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game.General.Scripts.Player;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.Calendar;
using Oblelin.Game.Input;
using Oblelin.Game.Phase;
using Oblelin.Game.Production;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.TurnReport;
using Oblelin.Game.UI;
using Oblelin.Tests.Combat;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Time
{
    /// <summary>
    /// Day advance: its event order, its autosave, its guards, and the calendar's seasons.
    /// </summary>
    public class DayTests
    {
        /// <summary>
        /// A new game's first day ends on the world map as the return to base action ends it: the
        /// autosave first, then the next day once, its report filed and the player's action points
        /// refilled to the player's own maximum; back in the base camp, Continue's filled slot loads
        /// that autosave on the new day.
        /// </summary>
        [Fact]
        public void TheWorldMapsEndOfTheDayAutosavesThenAdvancesItOnceAndContinueLoadsTheNewDay()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            var player = GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
            ActionPointManager points = ActionPointManager.Instance;
            // Action points are limited by the player's stamina, so their refill maximum is the
            // stamina maximum.
            Assert.Same(player.StaminaLogic, points.StaminaLimiterLogic);
            uint max = points.MaxActionPoints;
            Assert.True(max > 0);
            // All points are spent so the refill at the day's end can be observed.
            points.SpendActionPoint(max);
            // Energy entries already filed are counted; the day's end must add exactly one.
            int filed = TurnReportManager.Instance.Save().EnergyData.Count;
            var heard = PlayedGame.Heard(("saved", SaveLoadEvents.SAVING_DONE), ("before", PhaseEvents.BEFORE_NEXT_DAY),
                ("date", CalendarEvents.DATE_CHANGED), ("next", PhaseEvents.NEXT_DAY), ("after", PhaseEvents.AFTER_NEXT_DAY));

            var zones = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, zones.Add);

            ScriptableObject.CreateInstance<ReturnToBaseActionConfig>().ExecuteAction();
            TripTests.ToTheDaysReport();
            TripTests.NextTurn();
            PlayedGame.RunUntil(() => zones.Count > 0 && ui.CurrentScreen is MainHUD && !ui.IsBusy);

            // The autosave completes before the day-advance events start.
            Assert.Equal(new[] { "saved", "before", "date", "next", "after" }, heard);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(1, ECS.GetExistingSystem<CalendarSystem>().Calendar.DayCount);
            // The day request entity is used up once the day has advanced.
            Assert.True(ECS.CreateReadOnlyQuery<NextDayComponent>().IsEmpty);
            Assert.Equal(filed + 1, TurnReportManager.Instance.Save().EnergyData.Count);
            Assert.Equal(new[] { PlayedGame.BaseCamp }, zones);
            Assert.Equal((uint)player.StaminaLogic.MaxValue, points.CurrentActionPoints);
            Assert.Equal(max, points.CurrentActionPoints);
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            OblelinSavefile autosave = SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0];
            // The autosave is flagged as made before the next day. Loading it must still land on
            // day 1, with the report filed only once.
            Assert.True(autosave.Meta.IsBeforeNextDay);
            PlayedGame.AssertCleanLog();

            // The title menu's Continue, its filled slot's load button.
            var loaded = PlayedGame.Heard(("loaded", SaveLoadEvents.AFTER_LOAD));
            TestGame.Click(FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>()), "ContinueButton");
            CharacterSlotUI[] slots = null;
            PlayedGame.RunUntil(() => (slots = ui.CurrentScreen?.GetComponentsInChildren<CharacterSlotUI>()) is { Length: > 0 });
            ((OblelinButton)TestGame.Get(slots[0], "m_loadButton")).OnClick.Invoke();
            PlayedGame.RunUntil(() => loaded.Count > 0 && !ZoneManager.Instance.IsLoading && ui.CurrentScreen is MainHUD);
            // The extra frames let the systems that run after a load finish before the checks.
            TestGame.RunFrames(2);

            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(1, ECS.GetExistingSystem<CalendarSystem>().Calendar.DayCount);
            Assert.Equal(filed + 1, TurnReportManager.Instance.Save().EnergyData.Count);
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void TwoRequestsInOneFrameAdvanceOneDay()
        {
            using var game = new PlayedGame();
            int days = 0;
            EventBus.AddListener(PhaseEvents.NEXT_DAY, () => days++);

            // Both requests land in the same frame and must count as a single day.
            ECS.GetExistingSystem<DaySystem>().NextDay();
            ECS.GetExistingSystem<DaySystem>().NextDay();
            TestGame.RunFrames(3);

            Assert.Equal(1, days);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(1, ECS.GetExistingSystem<CalendarSystem>().Calendar.DayCount);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The report waits until the day's production deposits are settled.
        /// </summary>
        [Fact]
        public void DayEndsAfterProductionSettles()
        {
            using var game = new PlayedGame();
            // While this deposit exists, production is unsettled and the day must not end.
            Entity deposit = ECS.EntityManager.CreateEntity();
            ECS.EntityManager.AddComponentData(deposit, new ProductionDepositComponent { Value = 1 });
            int ended = 0;
            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, () => ended++);

            Task day = DaySystemHelper.NextDay();
            PlayedGame.RunUntil(() => ECS.GetExistingSystem<DaySystem>().CurrentDay == 1);
            // Ten more frames show the day end is held back, not merely a frame late.
            TestGame.RunFrames(10);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(0, ended);
            ECS.EntityManager.DestroyEntity(deposit);
            PlayedGame.Finish(day);

            Assert.Equal(1, ended);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// Each day rolls the phase; the phase events and the phase tags follow only a real change.
        /// </summary>
        [Fact]
        public void PhaseEventsOnlyOnChange()
        {
            using var game = new PlayedGame();
            var phases = ECS.GetExistingSystem<PhaseSystem>();
            Entity day = ECS.GetExistingSystem<DaySystem>().CurrentDayEntity;
            int events = 0;
            EventBus.AddListener(PhaseEvents.CHANGE_PHASE, () => events++);
            int changes = 0;
            int stays = 0;

            // The phase roll varies, so days are advanced until both a change and a stay have been
            // seen. The 40-day cap stops an endless loop.
            while (changes == 0 || stays == 0)
            {
                DayPhase before = phases.CurrentPhase;
                ECS.GetExistingSystem<DaySystem>().NextDay();
                TestGame.RunFrames(4);
                changes += phases.CurrentPhase != before ? 1 : 0;
                stays += phases.CurrentPhase == before ? 1 : 0;

                Assert.Equal(changes, events);
                Assert.Equal(phases.CurrentPhase == DayPhase.Morning, ECS.EntityManager.HasComponent<MorningPhaseComponent>(day));
                Assert.Equal(phases.CurrentPhase == DayPhase.Evening, ECS.EntityManager.HasComponent<EveningPhaseComponent>(day));
                Assert.True(changes + stays < 40);
            }
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The shipped calendar's two seasons: the game's days run the first season out, and the
        /// day after its last one starts the second.
        /// </summary>
        [Fact]
        public void TheShippedFirstSeasonTurnsToTheSecondAfterItsDays()
        {
            using var world = new BaseBuilding.BaseWorld();
            CalendarConfig config = GameConfiguration.Instance.Calendar;
            CalendarData calendar = ECS.GetExistingSystem<CalendarSystem>().Calendar;
            Assert.Equal(2, config.SeasonPerYear);

            // Days start at 1, so Duration − 1 advances reach season 0's last day. With a duration
            // of 10, nine advances leave day 10 in season 0, and the tenth starts season 1.
            for (int day = 1; day < config.GetSeason(0).Duration; day++)
            {
                world.NextDay();
            }
            Assert.Same(config.GetSeason(0), calendar.CurrentSeason.Config);
            world.NextDay();

            Assert.Equal(1, calendar.CurrentSeasonIndex);
            Assert.Same(config.GetSeason(1), calendar.CurrentSeason.Config);
            // Two distinct season configs are needed; one shared object would let the season check
            // pass without a change.
            Assert.NotSame(config.GetSeason(0), config.GetSeason(1));
        }
    }
}
