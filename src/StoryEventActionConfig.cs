/*
 * Config asset action that passes its serialized story event to a StoryEventAction helper, which
 * dispatches it on the event bus.
 */
using UnityEngine;
using Oblelin.Game.Story;

[CreateAssetMenu(fileName = "StoryEventActionConfig", menuName = "Oblelin/Config/Actions/StoryEventActionConfig")]
public class StoryEventActionConfig : ActionConfig
{
    [SerializeField]
    private StoryEvent m_storyEvent;

    private StoryEventAction m_storyEventAction = new StoryEventAction();

    public override void ExecuteAction()
    {
        m_storyEventAction.ExecuteAction(m_storyEvent);
    }
}
