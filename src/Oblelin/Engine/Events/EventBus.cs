/*
 * A static event bus with one default bus and a map of per-context buses. Each event object is a
 * dictionary key compared by reference and maps to the set of delegates listening for it; payload
 * events pass their data to Action<T> listeners. The static Dispatch and listener methods go
 * through the default bus, WithContext reaches a per-context bus, and Broadcast sends to both,
 * context first. Dispatch copies the listener set into a pooled list before invoking, so listeners
 * can add or remove listeners while it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace Oblelin.Engine.Events
{
    public static class EventBus
    {
        private static Dictionary<object, IContextEventBus> s_contextMap = new Dictionary<object, IContextEventBus>();

        /// <summary>
        /// The default bus has a null context, so the map is never touched on its behalf.
        /// </summary>
        private static IContextEventBus s_defaultContext = new ContextEventBus(null);


        /// <summary>
        /// Creates the bus on first use; it goes into the map with its first listener and leaves
        /// it with its last, so a context that only dispatches is not kept. A null context throws,
        /// because Dictionary rejects null keys.
        /// </summary>
        public static IContextEventBus WithContext(object context)
        {
            if (!s_contextMap.ContainsKey(context))
            {
                var contextEventBus = new ContextEventBus(context);

                return contextEventBus;
            }

            return s_contextMap[context];
        }

        /// <summary>
        /// The static overloads take EventBusEvent rather than BaseEventBusEvent, so a
        /// ContextOnlyEvent can only go through a bus from WithContext.
        /// </summary>
        public static void Dispatch(EventBusEvent e)
        {
            s_defaultContext.Dispatch(e);
        }
        
        public static void Dispatch<T>(EventBusEvent<T> e, T data)
        {
            s_defaultContext.Dispatch(e, data);
        }
        
        /// <summary>
        /// Context listeners run before default listeners, so a listener registered on both hears
        /// the event twice.
        /// </summary>
        public static void Broadcast(EventBusEvent e, object context)
        {
            WithContext(context).Dispatch(e);   
            Dispatch(e);
        }
        
        /// <summary>
        /// As an extension method, this can also be called as e.Broadcast(data, context).
        /// </summary>
        public static void Broadcast<T>(this EventBusEvent<T> e, T data, object context)
        {
            WithContext(context).Dispatch(e, data);   
            Dispatch(e, data);
        }

        public static void AddListener(EventBusEvent e, Action listener)
        {
            s_defaultContext.AddListener(e, listener);
        }
        
        public static void AddListener<T>(EventBusEvent<T> e, Action<T> listener)
        {
            s_defaultContext.AddListener(e, listener);
        }
        
        public static void RemoveListener(EventBusEvent e, Action listener)
        {
            s_defaultContext.RemoveListener(e, listener);
        }
        
        public static void RemoveListener<T>(EventBusEvent<T> e, Action<T> listener)
        {
            s_defaultContext.RemoveListener(e, listener);
        }

        /// <summary>
        /// Replaces both the default bus and the map; a context bus that a caller still holds keeps
        /// its listeners but isn't in the new map.
        /// </summary>
        static void Clear()
        {
            s_defaultContext = new ContextEventBus(null);
            s_contextMap = new Dictionary<object, IContextEventBus>();
        }
        
        private class ContextEventBus : IContextEventBus
        {
            private object m_context;
            
            /// <summary>
            /// Delegate equality compares target and method, so adding the same method on the same
            /// object twice registers it once, and a newly created delegate for that method removes
            /// it.
            /// </summary>
            private Dictionary<BaseEventBusEvent, HashSet<Delegate>> m_listeners = new Dictionary<BaseEventBusEvent, HashSet<Delegate>>();

            public ContextEventBus(object context)
            {
                m_context = context;
            }

            void IContextEventBus.Dispatch(BaseEventBusEvent e)
            {
                if (m_listeners.ContainsKey(e))
                {
                    var listeners = m_listeners[e];

                    var delegates = ListPool<Delegate>.Get();
                    var length = PrepareDispatch(listeners, delegates);

                    for (int i = 0; i < length; i++)
                    {
                        try
                        {
                            // DynamicInvoke wraps a listener's exception in a
                            // TargetInvocationException, which is what gets logged; the remaining
                            // listeners still run.
                            delegates[i].DynamicInvoke();
                        }
                        catch (Exception exception)
                        {
                            UnityEngine.Debug.LogException(exception);
                        }

                        // Clearing each slot drops the delegate reference before the list goes
                        // back to the pool.
                        delegates[i] = null;
                    }

                    ListPool<Delegate>.Release(delegates);
                }
            }

            void IContextEventBus.Dispatch<T>(BaseEventBusEvent<T> e, T data)
            {
                if (m_listeners.ContainsKey(e))
                {
                    var listeners = m_listeners[e];
                    
                    var delegates = ListPool<Delegate>.Get();
                    var length = PrepareDispatch(listeners, delegates);

                    for (int i = 0; i < length; i++)
                    {
                        try
                        {
                            delegates[i].DynamicInvoke(data);
                        }
                        catch (Exception exception)
                        {
                            UnityEngine.Debug.LogException(exception);
                        }

                        delegates[i] = null;
                    }

                    ListPool<Delegate>.Release(delegates);
                }
            }

            /// <summary>
            /// Snapshots the set and returns its count, which bounds the loop. A listener added
            /// during dispatch waits for the next dispatch, and one removed during dispatch still
            /// runs this time.
            /// </summary>
            private int PrepareDispatch(HashSet<Delegate> listeners, List<Delegate> destination)
            {
                var result = listeners.Count;

                foreach (var listener in listeners)
                {
                    destination.Add(listener);
                }

                return result;
            }
            
            void IContextEventBus.AddListener(BaseEventBusEvent e, Action listener)
            {
                AddListenerInternal(e, listener);
            }
            
            void IContextEventBus.AddListener<T>(BaseEventBusEvent<T> e, Action<T> listener)
            {
                AddListenerInternal(e, listener);
            }

            void IContextEventBus.RemoveListener(BaseEventBusEvent e, Action listener)
            {
                // Removing a listener from an event with no listeners does nothing.
                if (m_listeners.ContainsKey(e))
                {
                    m_listeners[e].Remove(listener);

                    ValidateEmpty(e);
                }
            }

            void IContextEventBus.RemoveListener<T>(BaseEventBusEvent<T> e, Action<T> listener)
            {
                if (m_listeners.ContainsKey(e))
                {
                    m_listeners[e].Remove(listener);
                    ValidateEmpty(e);
                }
            }
            
            /// <summary>
            /// A context bus goes into the static map with its first listener, also one that
            /// unregistered itself on losing its last, so a caller that still holds it is heard by
            /// later dispatches.
            /// </summary>
            private void AddListenerInternal(BaseEventBusEvent e, Delegate listener)
            {
                if (m_listeners.Count == 0 && m_context != null && !s_contextMap.ContainsKey(m_context))
                {
                    s_contextMap.Add(m_context, this);
                }

                if (!m_listeners.ContainsKey(e))
                {
                    m_listeners.Add(e, new HashSet<Delegate>());
                }

                m_listeners[e].Add(listener);
            }

            private void ValidateEmpty(BaseEventBusEvent e)
            {
                // An event whose last listener left is dropped. A context bus left with no events
                // removes itself from the map, and WithContext then hands out a fresh bus for that
                // context.
                if (m_listeners[e].Count == 0)
                {
                    m_listeners.Remove(e);
                }

                if (m_listeners.Count == 0 && m_context != null)
                {
                    s_contextMap.Remove(m_context);
                }
            }
        }
    }
}
