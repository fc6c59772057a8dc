using Oblelin.Engine.Events;

namespace Oblelin.Engine;

/// <summary>
/// Event channels of a FiniteStateMachine keyed by its state type: SWITCH asks the machine to
/// switch, ON_STATE_CHANGED reports a done switch.
/// </summary>
public static class FiniteStateEvents<TState>
{
    public static readonly EventBusEvent<TState> SWITCH = new EventBusEvent<TState>();
    public static readonly EventBusEvent<StateChangeEvent> ON_STATE_CHANGED = new EventBusEvent<StateChangeEvent>();

    public struct StateChangeEvent
    {
        public TState Before;
        public TState After;
    }
}
