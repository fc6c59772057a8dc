/*
 * Plain helper that broadcasts a visitor needs event on the event bus under the set-needs-event
 * key.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Visitor.Needs;

public class NeedsEventAction
{
    #region Public Methods

    public void ExecuteAction(NeedsEvent needsEvent)
    {
        EventBus.Dispatch(VisitorNeedsEvents.SET_NEEDS_EVENT, needsEvent);
    }

    #endregion
}
