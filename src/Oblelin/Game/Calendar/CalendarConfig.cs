/*
 * Maps absolute day numbers onto a repeating loop of seasons. A year is the seasons in order, and
 * its length is the sum of their durations. GetSeasonForDay, GetSeasonIndexForDay and
 * SeasonDayToTotalDay convert between a day counted from the start and a season plus a day inside
 * it, and the last two are inverses of each other. The asset also holds the static events and an
 * icon per event type.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Game.Calendar
{
    [CreateAssetMenu(fileName = "Calendar", menuName = "Oblelin/Calendar/Calendar")]
    public class CalendarConfig : DatabaseObject
    {
        /// <summary>
        /// The seasons in year order. Every lookup wraps around this array, so it must hold at
        /// least one season with a positive total duration, or DayPerYear is 0 and the divisions
        /// below throw.
        /// </summary>
        [SerializeField]
        private SeasonConfig[] m_seasonLoop;
        public IReadOnlyList<SeasonConfig> Seasons => m_seasonLoop;

        [SerializeField]
        private CalendarEventConfig[] m_staticEvents;
        public IReadOnlyList<CalendarEventConfig> StaticEvents => m_staticEvents;
        
        [SerializeField]
        private int m_minDaysBetweenExtremeWeather = 6;

        [OdinSerialize]
        private Dictionary<CalendarEventType, Sprite> m_calendarEventIcons;

        /// <summary>
        /// Wraps an absolute season count into the loop: with 4 seasons, a count of 5 gives index
        /// 1.
        /// </summary>
        public SeasonConfig GetSeason(int seasonCount) => m_seasonLoop[seasonCount % m_seasonLoop.Length];
        public int SeasonPerYear => m_seasonLoop.Length;
        public int MinDaysBetweenExtemeWeather => m_minDaysBetweenExtremeWeather;
        /// <summary>
        /// Recomputed on every read by summing durations: four seasons of 10 days give 40.
        /// </summary>
        public int DayPerYear
        {
            get
            {
                var dayPerYear = 0;
                for (int i = 0; i < m_seasonLoop.Length; i++)
                {
                    dayPerYear += m_seasonLoop[i].Duration;
                }
                return dayPerYear;
            }
        }

        /// <summary>
        /// Drops whole years, then subtracts season durations until the remainder fits. With four
        /// 10-day seasons, day 57 becomes 17, then 7 in season 1, so seasonDay is 7.
        /// </summary>
        public SeasonConfig GetSeasonForDay(int totalDay, out int seasonDay)
        {
            totalDay %= DayPerYear;
            var seasonIndex = 0;
            while (totalDay >= m_seasonLoop[seasonIndex].Duration)
            {
                totalDay -= m_seasonLoop[seasonIndex].Duration;
                seasonIndex++;
            }

            seasonDay = totalDay;
            return m_seasonLoop[seasonIndex];
        }

        /// <summary>
        /// Like GetSeasonForDay, but returns the absolute season count including past years. Day 57
        /// with four 10-day seasons gives 1 year times 4, plus season 1, which is 5.
        /// </summary>
        public int GetSeasonIndexForDay(int totalDay, out int seasonDay)
        {
            var yearCount = totalDay / DayPerYear;
            totalDay %= DayPerYear;
            var seasonCount = 0;
            while (totalDay >= m_seasonLoop[seasonCount].Duration)
            {
                totalDay -= m_seasonLoop[seasonCount].Duration;
                seasonCount++;
            }

            seasonDay = totalDay;
            return (yearCount * m_seasonLoop.Length) + seasonCount;
        }

        /// <summary>
        /// Inverse of GetSeasonIndexForDay: season 5, day 7 gives 1 year (40 days), plus the 10
        /// days of season 0, plus 7, which is 57.
        /// </summary>
        public int SeasonDayToTotalDay(int seasonIndex, int seasonDay)
        {
            int totalDay = (seasonIndex / m_seasonLoop.Length) * DayPerYear;
            int seasonCount = seasonIndex % m_seasonLoop.Length;
            for (int i = 0; i < seasonCount; i++)
            {
                totalDay += m_seasonLoop[i].Duration;
            }

            return totalDay + seasonDay;
        }

        /// <summary>
        /// Returns null when no icon map is set or the type has no entry.
        /// </summary>
        public Sprite GetIconForEventType(CalendarEventType eventType)
        {
            if (m_calendarEventIcons != null && m_calendarEventIcons.TryGetValue(eventType, out var sprite))
            {
                return sprite;
            }

            return null;
        }
    }
}
