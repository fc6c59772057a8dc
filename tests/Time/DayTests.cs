using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.Calendar;
using Oblelin.Game.Phase;
using Oblelin.Game.Production;
using Oblelin.Game.TurnReport;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Time
{
    public class DayTests
    {
        /// <summary>
        /// The world map's end of the day: the autosave, then the next day in the calendar, its events
        /// once each, the day's report filed and the action points refilled.
        /// </summary>
        [Fact]
        public void NextDayAdvancesTheDayOnce()
        {
            using var game = new DayGame();
            ActionPointManager.Instance.StaminaLimiterLogic.MaxValue = 5;
            ActionPointManager.Instance.SetActionPoint(1);
            var heard = new List<string>();
            EventBus.AddListener(PhaseEvents.BEFORE_NEXT_DAY, () => heard.Add("before"));
            EventBus.AddListener(PhaseEvents.NEXT_DAY, () => heard.Add("next"));
            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, () => heard.Add("after"));
            int dates = 0;
            EventBus.AddListener(CalendarEvents.DATE_CHANGED, () => dates++);

            TestGame.Await(DaySystemHelper.NextDay());

            Assert.Equal(new[] { "before", "next", "after" }, heard);
            Assert.Equal(1, dates);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(1, ECS.GetExistingSystem<CalendarSystem>().Calendar.DayCount);
            Assert.True(ECS.CreateReadOnlyQuery<NextDayComponent>().IsEmpty);
            Assert.True(TurnReportManager.Instance.TryGetData(out TurnReportEnergyData _));
            Assert.Equal(5u, ActionPointManager.Instance.CurrentActionPoints);
            // The autosave's own faults are the save job's; the day logs none.
            foreach (string fault in ("\n" + TestGame.Log).Split("\nException: ").Skip(1))
            {
                Assert.Contains("SaveManager.Save", fault);
            }
        }

        /// <summary>
        /// The day's reports go into the save by their category and come back from it.
        /// </summary>
        [Fact]
        public void TheDaysReportIsSavedAndLoaded()
        {
            using var game = new DayGame();
            TestGame.Await(DaySystemHelper.NextDay());

            TurnReportData saved = TurnReportManager.Instance.Save();
            TurnReportManager.Instance.Clear();
            TurnReportManager.Instance.Initialize();
            Assert.False(TurnReportManager.Instance.TryGetData(out TurnReportEnergyData _));
            TurnReportManager.Instance.Load(saved);

            Assert.Equal(2, saved.EnergyData.Count); // the filed day and the day in progress
            Assert.True(TurnReportManager.Instance.TryGetData(out TurnReportEnergyData _));
        }

        [Fact]
        public void TwoRequestsInOneFrameAdvanceOneDay()
        {
            using var game = new DayGame();
            int days = 0;
            EventBus.AddListener(PhaseEvents.NEXT_DAY, () => days++);

            ECS.GetExistingSystem<DaySystem>().NextDay();
            ECS.GetExistingSystem<DaySystem>().NextDay();
            TestGame.RunFrames(3);

            Assert.Equal(1, days);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(1, ECS.GetExistingSystem<CalendarSystem>().Calendar.DayCount);
        }

        /// <summary>
        /// The report waits until the day's production deposits are settled.
        /// </summary>
        [Fact]
        public void DayEndsAfterProductionSettles()
        {
            using var game = new DayGame();
            Entity deposit = ECS.EntityManager.CreateEntity();
            ECS.EntityManager.AddComponentData(deposit, new ProductionDepositComponent { Value = 1 });
            int ended = 0;
            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, () => ended++);

            Task day = DaySystemHelper.NextDay();
            TestGame.RunFrames(10);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.Equal(0, ended);
            ECS.EntityManager.DestroyEntity(deposit);
            TestGame.Await(day);

            Assert.Equal(1, ended);
        }

        /// <summary>
        /// Each day rolls the phase; the phase events and the phase tags follow only a real change.
        /// </summary>
        [Fact]
        public void PhaseEventsOnlyOnChange()
        {
            using var game = new DayGame();
            var phases = ECS.GetExistingSystem<PhaseSystem>();
            Entity day = ECS.GetExistingSystem<DaySystem>().CurrentDayEntity;
            int events = 0;
            EventBus.AddListener(PhaseEvents.CHANGE_PHASE, () => events++);
            int changes = 0;
            int stays = 0;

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
        }

        /// <summary>
        /// The calendar's running season agrees with the config's reckoning across roll-overs of a
        /// loop of seasons of different lengths.
        /// </summary>
        [Fact]
        public void SeasonsFollowTheLoopAcrossRollOvers()
        {
            TestGame.Start();
            var seasons = new[] { Config<SeasonConfig>(), Config<SeasonConfig>() };
            TestGame.Set(seasons[0], "m_duration", 2);
            TestGame.Set(seasons[1], "m_duration", 3);
            foreach (SeasonConfig season in seasons)
            {
                TestGame.Set(season, "m_defaultWeather", TestGame.Get(GameConfiguration.Instance.Calendar.GetSeason(0), "m_defaultWeather"));
            }
            var config = Config<CalendarConfig>();
            TestGame.Set(config, "m_seasonLoop", seasons);
            TestGame.Set(config, "m_staticEvents", new CalendarEventConfig[0]);
            var storage = ((UnityObjectsStorage)TestGame.Get(ObjectDatabase.Instance, "m_storage")).Objects;
            storage.Add(config);
            ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            try
            {
                var calendar = new CalendarData(config);
                for (int day = 1; day <= 12; day++)
                {
                    calendar.NextDay();
                    Assert.Equal(config.GetSeasonIndexForDay(day, out _), calendar.CurrentSeasonIndex);
                    Assert.Equal(config.GetSeasonForDay(day, out _).Duration, calendar.CurrentSeason.Duration);
                }
            }
            finally
            {
                storage.Remove(config);
                ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            }
        }

        private static T Config<T>() where T : DatabaseObject
        {
            return TestGame.Set(ScriptableObject.CreateInstance<T>(), "m_id", ConfigId.CreateNew());
        }
    }
}
