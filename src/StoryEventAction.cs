/*
 * Dispatches the given story event on the event bus's set-story-event channel.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Story;

public class StoryEventAction
{
    public void ExecuteAction(StoryEvent storyEvent)
    {
        EventBus.Dispatch(StoryEvents.SET_STORY_EVENT, storyEvent);
    }
}
