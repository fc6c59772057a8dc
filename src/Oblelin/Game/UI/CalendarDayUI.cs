/*
 * Draws one day cell of the calendar grid: the day number, an optional highlight, a weather icon
 * and one icon per event on that date. Setup reads weather and events from the calendar data held
 * by the calendar system. It rebuilds the event icons from the prefab on every call.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Calendar;
using Oblelin.Game.Phase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CalendarDayUI : UIWidget
    {
        [SerializeField] private TMP_Text m_monthDay;
        [SerializeField] private Image m_weatherIcon;
        [SerializeField] private Color m_weatherIconColor;
        [SerializeField] private GameObject m_highlighter;
        [SerializeField] private RectTransform m_eventIconContainer;
        [SerializeField] private Image m_eventIconPrefab;

        public void Setup(GameDate date, bool displayWeather, bool highlight)
        {
            m_monthDay.text = $"{date.DisplayDay}";
            m_highlighter.SetActive(highlight);

            // Setup Weather.
            var calendar = ECS.GetExistingSystem<CalendarSystem>().Calendar;
            var dayData = calendar.GetDayData(date.TotalDay);
            // The non-short-circuit & evaluates both sides. Weather shows only when the day has an
            // icon and the caller asks for it; otherwise the image is made fully transparent
            // rather than disabled.
            if (dayData.Weather.Icon != null & displayWeather)
            {
                m_weatherIcon.sprite = dayData.Weather.Icon;
                m_weatherIcon.color = m_weatherIconColor;
            }
            else
            {
                m_weatherIcon.sprite = null;
                m_weatherIcon.color = new Color(1, 1, 1, 0);
            }

            // Setup Event.
            for (var i = m_eventIconContainer.childCount - 1; i >= 0; i--)
            {
                // Icons from an earlier Setup are removed first so repeated calls do not pile up
                // icons.
                Destroy(m_eventIconContainer.GetChild(i).gameObject);
            }

            var eventList = calendar.GetEventsForDate(date);
            foreach (var eventData in eventList)
            {
                var icon = Instantiate(m_eventIconPrefab, m_eventIconContainer);
                // Each icon's sprite comes from the global calendar configuration, keyed by the
                // event's type.
                icon.sprite = GameConfiguration.Instance.Calendar.GetIconForEventType(eventData.EventType);
            }
        }
    }
}
