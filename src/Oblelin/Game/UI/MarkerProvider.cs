/*
 * Keeps a separate static list of enabled components for each concrete subclass, because static
 * fields of a generic class exist once per closed type, and pushes add and remove notices to the
 * listeners registered for that type. OnEnable and OnDisable keep the list current and notify
 * every listener. Register replays the instances already enabled, so a listener that registers
 * late still sees all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public interface IMarkerProviderListener<TMarkerProvider> where TMarkerProvider : MarkerProvider<TMarkerProvider>
    {
        void Add(TMarkerProvider instance);
        void Remove(TMarkerProvider instance);
    }
    
    public abstract class MarkerProvider<TSelf> : MonoBehaviour 
        where TSelf : MarkerProvider<TSelf>
    {
        private static List<TSelf> m_instances = new List<TSelf>();
        /// <summary>
        /// A read-only view over the same list object, so later OnEnable and OnDisable changes show
        /// through it.
        /// </summary>
        public static IReadOnlyList<TSelf> Instances = m_instances;
        
        private static List<IMarkerProviderListener<TSelf>> m_listeners = new List<IMarkerProviderListener<TSelf>>();

        public static void Register(IMarkerProviderListener<TSelf> listener)
        {
            m_listeners.Add(listener);

            foreach (var instance in m_instances)
            {
                listener.Add(instance);
            }
        }
        
        /// <summary>
        /// Release sends no Remove for the instances still enabled, so a listener that releases
        /// must drop its own state itself.
        /// </summary>
        public static void Release(IMarkerProviderListener<TSelf> listener)
        {
            m_listeners.Remove(listener);
        }
        
        /// <summary>
        /// Subclasses that override this or OnDisable must call the base method, or the registry
        /// and the listeners fall out of step.
        /// </summary>
        protected virtual void OnEnable()
        {
            m_instances.Add((TSelf)this);

            foreach (var listener in m_listeners)
            {
                listener.Add((TSelf)this);
            }
        }
        
        protected virtual void OnDisable()
        {
            m_instances.Remove((TSelf)this);

            foreach (var listener in m_listeners)
            {
                listener.Remove((TSelf)this);
            }
        }
    }
}
