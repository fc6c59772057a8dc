/*
 * Runtime, serializable calendar state: the absolute day count, the current position within the
 * seasons, and the events copied from the config. Seasons are generated on demand from the
 * config's loop and appended to m_nextSeasons, so each list index is an absolute season count from
 * the start. NextDay moves the position forward and generates seasons ahead of it. The indexer
 * generates up to any index it is asked for.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using UnityEngine;

namespace Oblelin.Game.Calendar
{
    [Serializable]
    public class CalendarData
    {
        [SerializeField]
        private ConfigId m_calendarConfigId;
        /// <summary>
        /// Seasons in order from the start of the game; the shown code only appends to this list.
        /// </summary>
        [SerializeField]
        private List<SeasonData> m_nextSeasons = new List<SeasonData>();

        [SerializeField]
        private int m_dayCount;
        
        [SerializeField]
        private int m_currentSeasonDay;
        [SerializeField]
        private int m_currentSeasonIndex;


        [SerializeField]
        private List<CalendarEventData> m_events = new List<CalendarEventData>();

        public CalendarConfig Config => ObjectDatabase.Instance.GetObject<CalendarConfig>(m_calendarConfigId);
        public int DayCount => m_dayCount;
       
        public SeasonData CurrentSeason => m_nextSeasons[m_currentSeasonIndex];
        public DayData CurrentDay => m_nextSeasons[m_currentSeasonIndex][m_currentSeasonDay];
        /// <summary>
        /// Needs a PhaseSystem to exist, because the phase comes from it.
        /// </summary>
        public GameDate CurrentDate => new GameDate(m_dayCount, ECS.GetExistingSystem<PhaseSystem>().CurrentPhase);
        public int CurrentSeasonIndex => m_currentSeasonIndex;

        public CalendarData()
        {
        }

        /// <summary>
        /// Events pass through the implicit conversion, so each one is a separate copy. The two
        /// generated seasons give the current season and the one after it.
        /// </summary>
        public CalendarData(CalendarConfig config)
        {
            m_calendarConfigId = config.Id;
            foreach (var calendarEvent in config.StaticEvents)
            {
                m_events.Add(calendarEvent);
            }

            GenerateNextSeason();
            GenerateNextSeason();
        }

        private void GenerateNextSeason()
        {
            // The list's count is the next absolute season index, so GetSeason wraps it into the
            // loop order.
            var season = Config.GetSeason(m_nextSeasons.Count);
            // The new season follows the last generated one; for the first season the previous is
            // null.
            var prevSeason = m_nextSeasons.Count > 0 ? m_nextSeasons[m_nextSeasons.Count - 1] : null;
            m_nextSeasons.Add(season.GenerateSeason(prevSeason));
        }

        /// <summary>
        /// When the day reaches the current season's duration, it resets to 0 and the index
        /// advances. Starting from two seasons, count minus index is 2 at every rollover, so one
        /// season is generated each time and one always lies past the current. Extra seasons from
        /// the indexer can skip generation until that gap drops below 4.
        /// </summary>
        public void NextDay()
        {
            m_dayCount++;
            m_currentSeasonDay++;
            if (CurrentSeason.Duration <= m_currentSeasonDay)
            {
                m_currentSeasonDay = 0;
                if ((m_nextSeasons.Count - m_currentSeasonIndex) < 4)
                {
                    GenerateNextSeason();
                }
                m_currentSeasonIndex++;
            }
        }

        /// <summary>
        /// Generates every missing season up to the index before returning it.
        /// </summary>
        public SeasonData GetSeasonByIndex(int index)
        {
            int pseudoIndex = index;
            while (m_nextSeasons.Count <= pseudoIndex)
            {
                GenerateNextSeason();
            }
            return m_nextSeasons[pseudoIndex];
        }

        public SeasonData this[int index] => GetSeasonByIndex(index);

        /// <summary>
        /// Uses the global calendar config to find the season, and does not generate seasons, so
        /// the day must fall inside one already in the list.
        /// </summary>
        public DayData GetDayData(int dayIndex)
        {
            var config = GameConfiguration.Instance.Calendar;
            int seasonIndex = config.GetSeasonIndexForDay(dayIndex, out int seasonDay);
            return m_nextSeasons[seasonIndex][seasonDay];
        }

        public List<CalendarEventData> GetCurrentEvents()
        {
            return GetEventsForDate(CurrentDate);
        }

        /// <summary>
        /// Returns a new list of the events whose ValidForDate matches the given date.
        /// </summary>
        public List<CalendarEventData> GetEventsForDate(GameDate date)
        {
            var currentDate = CurrentDate;
            return m_events.FindAll(evt => evt.ValidForDate(date));
        }
    }
}
