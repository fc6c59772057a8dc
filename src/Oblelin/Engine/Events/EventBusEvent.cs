namespace Oblelin.Engine.Events
{
    // THIS IS A FRAMEWORK CODE, PREVENT ANY CHANGES!

    public class EventBusEvent : BaseEventBusEvent
    {
    }

    /// <summary>
    /// Events derived from BaseEventBusEvent only, usable through a context bus.
    /// </summary>
    public class ContextOnlyEvent : BaseEventBusEvent { }
}
