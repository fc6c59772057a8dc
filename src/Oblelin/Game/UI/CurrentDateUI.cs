/*
 * Keeps the CalendarDateUI on the same object showing the calendar's current date. On enable it
 * grabs that component, subscribes to date changes and draws at once; each date-changed event
 * redraws it.
 */
using Oblelin.Game.Calendar;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// RequireComponent makes sure GetComponent in OnEnable finds a CalendarDateUI.
    /// </summary>
    [RequireComponent(typeof(CalendarDateUI))]
    public class CurrentDateUI : MonoBehaviour
    {
        private CalendarDateUI m_target;

        private void OnEnable()
        {
            m_target = GetComponent<CalendarDateUI>();
            EventBus.AddListener(Game.Calendar.CalendarEvents.DATE_CHANGED, UpdateUI);
            UpdateUI();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener(Game.Calendar.CalendarEvents.DATE_CHANGED, UpdateUI);
        }

        private void UpdateUI()
        {
            m_target.Setup(ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDate);
        }
    }
}
