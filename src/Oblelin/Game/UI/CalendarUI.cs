/*
 * Season view of the calendar: today's day number, the browsed season's name and year, and a grid
 * of day cells for that season. On enable it caches the calendar data, starts at the current
 * season, redraws everything and subscribes to date changes, so a day change while the screen is
 * open redraws it. NextSeason and PreviousSeason move the browsed season index and redraw only the
 * header and the grid.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Calendar;
using Oblelin.Game.Phase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CalendarUI : UIScreen
    {
        [SerializeField] private TMP_Text m_currentDayText;
        [SerializeField] private TMP_Text m_currentMonthText;
        [SerializeField] private Button m_previousSeasonButton;
        [SerializeField] private Button m_nextSeasonButton;
        [SerializeField] private CalendarDayUI[] m_days;

        private CalendarData m_data;
        /// <summary>
        /// Absolute season index counted from the first season of the game, not the position within
        /// a year; the year label is derived from it.
        /// </summary>
        private int m_selectedSeason;

        private void OnEnable()
        {
            m_data = ECS.GetExistingSystem<CalendarSystem>().Calendar;
            m_selectedSeason = m_data.CurrentSeasonIndex;
            UpdateAll();

            // Update calendar if you are previewing the calendar during a day change.
            EventBus.AddListener(Game.Calendar.CalendarEvents.DATE_CHANGED, UpdateAll);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener(Game.Calendar.CalendarEvents.DATE_CHANGED, UpdateAll);
        }

        private void UpdateAll()
        {
            UpdateCurrentDay();
            UpdateCurrentMonth();
            UpdateAgendaView();
        }

        private void UpdateCurrentDay()
        {
            m_currentDayText.text = $"Day {m_data.CurrentDate.DisplayDay}";
        }

        private void UpdateCurrentMonth()
        {
            // Integer division turns the absolute season into a zero-based year. With 4 seasons
            // per year, season 5 gives year 1, shown as Year 2.
            var currentYear = m_selectedSeason / GameConfiguration.Instance.Calendar.SeasonPerYear;
            var season = m_data[m_selectedSeason];
            m_currentMonthText.text = $"{season.Config.name} Season, Year {currentYear + 1}";

            // Only the backward direction is limited, which keeps the index from going below
            // season 0.
            m_previousSeasonButton.interactable = m_selectedSeason > 0;
        }

        private void UpdateAgendaView()
        {
            var season = m_data[m_selectedSeason];
            // Weather is shown for days up to five days after today. On total day 10, cells
            // through day 15 display weather.
            var previewEndDate = new GameDate(m_data.CurrentDate.TotalDay + 5, DayPhase.Morning);
            for (var i = 0; i < m_days.Length; i++)
            {
                // The grid has a fixed number of cells and hides those past the season's length.
                // Showing every day of the longest season needs at least that many cells.
                if (i < season.Duration)
                {
                    m_days[i].gameObject.SetActive(true);
                    var date = new GameDate(m_selectedSeason, i, DayPhase.Morning);
                    m_days[i].Setup(date, date <= previewEndDate, date == m_data.CurrentDate);
                }
                else
                {
                    m_days[i].gameObject.SetActive(false);
                }
            }
        }

        public void NextSeason()
        {
            m_selectedSeason += 1;
            UpdateCurrentMonth();
            UpdateAgendaView();
        }

        public void PreviousSeason()
        {
            m_selectedSeason -= 1;
            UpdateCurrentMonth();
            UpdateAgendaView();
        }
    }
}
