/*
 * The untyped base of all bus events; each instance is a distinct event key.
 */
namespace Oblelin.Engine.Events
{
    public abstract class BaseEventBusEvent {}
}
