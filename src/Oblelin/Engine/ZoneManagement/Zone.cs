/*
 * Defines the zone asset: a serialized list of components plus a per-type lookup of containers.
 * The lookup is rebuilt after deserialization and kept in step by the add and remove methods.
 * Lookups match the exact runtime type of a component, so asking for a base class or interface
 * finds nothing unless that is the stored type. A zone also stores whether to restart on player
 * death.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Tooling;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    [CreateAssetMenu(fileName = "Zone", menuName = "Oblelin/Engine/Zone", order = 0)]
    public class Zone : DatabaseObject
    {
        public IReadOnlyList<IZoneComponent> Components => m_components;
        
        [SerializeField] 
        private List<IZoneComponent> m_components = new List<IZoneComponent>();
        
        /// <summary>
        /// Not serialized; filled from m_components in OnAfterDeserialize and updated by
        /// AddComponent and RemoveComponent, keyed by concrete type.
        /// </summary>
        private Dictionary<Type, IComponentContainer> m_componentDic = new Dictionary<Type, IComponentContainer>();

        [SerializeField]
        private bool m_restartOnPlayerDeath;
        
        public bool RestartOnPlayerDeath => m_restartOnPlayerDeath;
        
        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            
            foreach (var component in m_components)
            {
                AddComponentToDictionary(component);
            }
        }

        #region Components

        public bool HasComponent(Type type)
        {
            return m_componentDic.ContainsKey(type);
        }

        public IZoneComponent AddComponent(Type type)
        {
            // Needs a public parameterless constructor; the cast throws if the type does not
            // implement IZoneComponent.
            var component = (IZoneComponent) Activator.CreateInstance(type);

            if (component is IZoneComponentOnAttachToZoneListener listener)
            {
                // The listener is told before the component is in either collection, so lookups
                // made from OnAttached will not find it.
                listener.OnAttached(this);
            }
            
            m_components.Add(component);
            
            AddComponentToDictionary(component);

            return component;
        }
        
        public T AddComponent<T>() where T : IZoneComponent
        {
            var component = Activator.CreateInstance<T>();
            
            m_components.Add(component);
            
            AddComponentToDictionary(component);

            return component;
        }
        
        public T AddOrGetComponent<T>() where T : IZoneComponent
        {
            // When several components of the type exist, returns whichever one TryGetComponent
            // yields; otherwise adds a new one.
            if (TryGetComponent(out T component))
            {
                return component;
            }

            return AddComponent<T>();
        }

        public void RemoveComponent<T>(T component) where T : IZoneComponent
        {
            var type = component.GetType();
            
            // We try to remove from cache
            if (m_componentDic.TryGetValue(type, out IComponentContainer container))
            {
                container.Remove(component);
                
                // Removing the empty container makes HasComponent return false once the last
                // component of a type is gone.
                if (container.Count == 0)
                {
                    m_componentDic.Remove(type);
                }
            }
            
            m_components.Remove(component);
        }
        
        private void AddComponentToDictionary(IZoneComponent component)
        {
            var type = component.GetType();
            if (!m_componentDic.TryGetValue(type, out var container))
            {
                // Each type gets its own container from the factory; TryGetComponent later casts
                // it to ComponentContainer of that same type.
                container = ComponentContainerFactory.Build(type);
                m_componentDic.Add(type, container); 
            }
            
            container.Add(component);
        }

        public bool TryGetComponent<TComponent>(out TComponent component)
        {
            // Keyed by typeof(TComponent), so a component stored as a derived type is not found by
            // asking for its base type.
            if (m_componentDic.TryGetValue(typeof(TComponent), out var container))
            {
                var concreteContainer = (ComponentContainer<TComponent>)container;
                return concreteContainer.TryGet(out component);
            }
            
            component = default;
            return false;

        }
        
        public bool TryGetComponents<TComponent>(out IReadOnlyList<TComponent> components)
        {
            if (m_componentDic.TryGetValue(typeof(TComponent), out var container))
            {
                var concreteContainer = (ComponentContainer<TComponent>)container;
                return concreteContainer.TryGet(out components);
            }
            
            components = default;
            return false;

        }

        #endregion
    }
}
