/*
 * Base for events whose listeners receive a payload of type T.
 */
namespace Oblelin.Engine.Events
{
    public abstract class BaseEventBusEvent<T> : BaseEventBusEvent { }
}
