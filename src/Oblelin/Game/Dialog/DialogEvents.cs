/*
 * Shared event-bus event carrying a graph, for finished dialog execution.
 */
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Dialog
{
    public class DialogEvents
    {
        public static readonly EventBusEvent<Graph> DIALOG_FINISHED_EXECUTION = new EventBusEvent<Graph>();
    }
}
