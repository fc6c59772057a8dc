/*
 * Scene component that passes its inspector-set story event to a StoryEventAction helper when
 * executed.
 */
using UnityEngine;
using Oblelin.Game.Story;

public class StoryEventActionLogic : ActionLogic
{
    [SerializeField]
    private StoryEvent m_storyEvent;

    private StoryEventAction m_storyEventAction = new StoryEventAction();

    public override void ExecuteAction()
    {
        m_storyEventAction.ExecuteAction(m_storyEvent);
    }
}
