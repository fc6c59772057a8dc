/*
 * Scene component counterpart of the needs event config. When executed, it passes its
 * inspector-set needs event to its own NeedsEventAction helper.
 */
using UnityEngine;

using Oblelin.Game.Visitor.Needs;

public class NeedsEventActionLogic : ActionLogic
{
    [SerializeField]
    private NeedsEvent m_needsEvent;

    private NeedsEventAction m_needsEventAction = new NeedsEventAction();

    public override void ExecuteAction()
    {
        m_needsEventAction.ExecuteAction(m_needsEvent);
    }
}
