/*
 * Declares the event-bus event that carries a StoryEvent when one is set.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Story
{
    public class StoryEvents
    {
        public static readonly EventBusEvent<StoryEvent> SET_STORY_EVENT = new EventBusEvent<StoryEvent>();
    }
}
