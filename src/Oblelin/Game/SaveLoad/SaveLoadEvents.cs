/*
 * Event keys for the save flow on the EventBus. SaveManager dispatches SAVING_START, SAVING_DONE
 * and AFTER_LOAD. SAVE and LOAD carry a GenericSaveData that PersistentData instances write to or
 * read from.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.SaveLoad
{
    public static class SaveLoadEvents
    {
        public static EventBusEvent SAVING_START { get; } = new EventBusEvent();
        public static EventBusEvent SAVING_DONE { get; } = new EventBusEvent();
        public static EventBusEvent<GenericSaveData> SAVE { get; } = new EventBusEvent<GenericSaveData>();
        public static EventBusEvent<GenericSaveData> LOAD { get; } = new EventBusEvent<GenericSaveData>();
        public static EventBusEvent AFTER_LOAD { get; } = new EventBusEvent();
    }
}
