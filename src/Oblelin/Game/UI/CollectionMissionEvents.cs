/*
 * Holds the event bus key raised when a collection mission finishes.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    public class CollectionMissionEvents
    {
        public static readonly EventBusEvent COLLECTION_MISSION_COMPLETED = new EventBusEvent();
    }
}
