/*
 * ECS system that owns the persistent calendar state. It advances the calendar by one day on each
 * update, then announces the date change on the event bus.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Weather;
using Unity.Entities;

namespace Oblelin.Game.Calendar
{
    public class CalendarSystem : MainThreadSystemBase
    {
        private PersistentData<CalendarData> m_persistentData;
        private CalendarData m_data => m_persistentData.Data;

        public CalendarData Calendar => m_data;
        
        protected override void OnCreate()
        {
            base.OnCreate();

            // Starts from a fresh calendar built from the global calendar config.
            m_persistentData = new PersistentData<CalendarData>(new CalendarData(GameConfiguration.Instance.Calendar));
            m_persistentData.Setup();

            // Update runs only while a NextDayComponent singleton exists, so each update is one
            // day passing.
            RequireSingletonForUpdate<NextDayComponent>();
            // Dispatched once at creation so listeners get the starting date.
            EventBus.Dispatch(CalendarEvents.DATE_CHANGED);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            m_persistentData.Clear();
            m_persistentData = null;
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            // The day is advanced before events are queried, so the lookup uses the new date.
            m_data.NextDay();

            var events = m_data.GetCurrentEvents();
            foreach (var calendarEvent in events)
            {
            }

            EventBus.Dispatch(CalendarEvents.DATE_CHANGED);
        }
    }
}
