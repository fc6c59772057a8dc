namespace Oblelin.Engine.Events
{
    // THIS IS A FRAMEWORK CODE, PREVENT ANY CHANGES!
    
    public class EventBusEvent<T> : BaseEventBusEvent<T> { }

    /// <summary>
    /// Payload event for use with a context bus; the static API accepts only
    /// EventBusEvent&lt;T&gt;.
    /// </summary>
    public class ContextOnlyEvent<T> : BaseEventBusEvent<T> { }

}
