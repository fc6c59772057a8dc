/*
 * Shows the current day and year in two integer text targets, read from the calendar system's
 * current date. Enabling subscribes to date changes and sets both values instantly. Each later
 * change goes through Set with AnimationFactory.None, year first.
 */
using Oblelin.Game.Calendar;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class CurrentDateView : MonoBehaviour
    {
        [SerializeField] private IntegerTextTarget m_currentDay;
        [SerializeField] private IntegerTextTarget m_currentYear;

        private void OnEnable()
        {
            EventBus.AddListener(Game.Calendar.CalendarEvents.DATE_CHANGED, OnDayChanged);
            Refresh(true);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener(Game.Calendar.CalendarEvents.DATE_CHANGED, OnDayChanged);
        }

        private void OnDayChanged()
        {
            Refresh(false);
        }

        private void Refresh(bool instant)
        {
            var currentDate = ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDate;
            if (instant)
            {
                m_currentDay.SetInstant(currentDate.DisplayDay);
                m_currentYear.SetInstant(currentDate.DisplayYear);
            }
            else
            {
                m_currentYear.Set(currentDate.DisplayYear, AnimationFactory.None, instant);
                m_currentDay.Set(currentDate.DisplayDay, AnimationFactory.None, instant);
            }
        }
    }
}
