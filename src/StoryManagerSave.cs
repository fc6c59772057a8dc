/*
 * Serializable save record holding the story manager's current StoryEvent.
 */
using Oblelin.Game.Story;

[System.Serializable]
public struct StoryManagerSave
{
    public StoryEvent CurrentStoryEvent;
}
