/*
 * One calendar event on a given date, with a type and a localized name. It can repeat every year
 * and can be tied to one phase of the day.
 */
using System;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.Calendar
{
    [Serializable]
    public class CalendarEventData
    {
        [SerializeField]
        private GameDate m_date;
        [SerializeField]
        private CalendarEventType m_eventType;
        [SerializeField]
        private LocalizedString m_name;

        [SerializeField]
        private bool m_yearly;
        [SerializeField]
        private bool m_phaseDependant;

        public GameDate Date { get => m_date; }
        public CalendarEventType EventType { get => m_eventType; }
        public string Name { get => m_name.ToString(); }
        public bool Yearly { get => m_yearly; }
        public bool PhaseDependant { get => m_phaseDependant; }

        /// <summary>
        /// A yearly event set for season 2, day 5 matches that day in any year. The phase counts
        /// only when PhaseDependant is set, and the season and day must always match.
        /// </summary>
        public bool ValidForDate(GameDate date)
        {
            if (!Yearly && date.Year != m_date.Year) return false;
            if (PhaseDependant && date.DayPhase != m_date.DayPhase) return false;

            return m_date.Season == date.Season && date.Day == m_date.Day;
        }
    }
}
