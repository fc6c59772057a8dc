/*
 * Pools components created by an IComponentFactory, one container GameObject per factory, found
 * through the static Map keyed by that factory. Unlike BehaviourPool, every component lives on the
 * container's own GameObject and is subscribed to ReleaseEvent once, when it is created. Releasing
 * disables the component and pushes it back, so Pop may return a disabled component that the
 * caller must enable.
 */
using System;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public abstract class ComponentPool<T, W> : MonoBehaviour where T : Behaviour, IReleasable<T> where W : ComponentPool<T, W>
    {
        private IComponentFactory<T> ComponentFactory { get; set; }
        private Pool<T> Pool { get; set; }
        private Func<T> Factory { get; set; }

        public static W Get(IComponentFactory<T> factory)
        {
            if (Map<IComponentFactory<T>, W>.Contains(factory))
            {
                return Map<IComponentFactory<T>, W>.Get(factory);
            }

            var container = new GameObject($"COMPONENT_POOL<{typeof(T)}>").AddComponent<W>();
            container.Pool = new Pool<T>();
            container.ComponentFactory = factory;
            // The factory is captured here, so each pool always creates components with the
            // factory it was keyed by.
            container.Factory = () =>
            {
                var component = factory.Create(container.gameObject);
                component.ReleaseEvent += container.OnReleaseEvent;
                
                return component;
            };

            Map<IComponentFactory<T>, W>.Add(factory, container);
            return container;
        }

        public T Pop()
        {
            // No null check, unlike BehaviourPool.Pop.
            return Pool.Pop(Factory);
        }

        private void OnReleaseEvent(T component)
        {
            component.enabled = false;
            Pool.Push(component);
        }
        
        private void OnDestroy()
        {
            // Removes the entry only when one exists.
            if (!Map<IComponentFactory<T>, W>.Contains(ComponentFactory))
            {
                return;
            }

            Map<IComponentFactory<T>, W>.Remove(ComponentFactory);
        }

    }
}
