/*
 * Event bus where listeners subscribe per event object; typed events carry a T payload to
 * Action<T> listeners, and untyped events call plain Action listeners.
 */
using System;

namespace Oblelin.Engine.Events
{
    public interface IContextEventBus
    {
        void Dispatch(BaseEventBusEvent e);
        void Dispatch<T>(BaseEventBusEvent<T> e, T data);
        void AddListener(BaseEventBusEvent e, Action listener);
        void AddListener<T>(BaseEventBusEvent<T> e, Action<T> listener);
        void RemoveListener(BaseEventBusEvent e, Action listener);
        void RemoveListener<T>(BaseEventBusEvent<T> e, Action<T> listener);
    }
}
