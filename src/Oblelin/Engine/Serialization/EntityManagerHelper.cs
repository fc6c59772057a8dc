/*
 * Extension methods on EntityManager for reading an entity's EntityConfig through its shared
 * ConfigComponent, toggling a component on or off, and adding or reading components whose type is
 * only known at runtime. The runtime-typed calls close the generic EntityManager methods over the
 * given type through reflection, cache the resulting MethodInfo per type, and pass arguments
 * through static object arrays that every call shares and clears afterwards. Buffers are read
 * through BufferManagedAccess, which exposes the buffer as a non-generic IEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Engine.Serialization
{
    public static class EntityManagerHelper
    {
        public static bool HasConfig <T> (this EntityManager entityManager, Entity entity) where T : EntityConfig
        {
            // False when the entity has no ConfigComponent, or when its config is not a T.
            return entityManager.HasComponent<ConfigComponent>(entity) && entityManager.GetSharedComponentData<ConfigComponent>(entity).Value is T;
        }
        
        public static T GetConfig <T> (this EntityManager entityManager, Entity entity) where T : EntityConfig
        {
            // The cast throws InvalidCastException when the config is not a T; HasConfig can check
            // that first.
            return (T)entityManager.GetSharedComponentData<ConfigComponent>(entity).Value;
        }
        
        public static T GetConfig <T> (this EntityManager entityManager, ConfigComponent configComponent) where T : EntityConfig
        {
            // Only the given component is read; the entity manager argument is not used.
            return (T)configComponent.Value;
        }

        /// <summary>
        /// Brings the presence of T in line with condition: condition true with T absent adds it,
        /// condition false with T present removes it, and the other two cases change nothing.
        /// </summary>
        public static void SyncComponent <T> (this EntityManager entityManager, Entity entity, bool condition) where T : unmanaged, IComponentData
        {
            var oldState = entityManager.HasComponent<T>(entity);
            if (condition && !oldState)
            {
                entityManager.AddComponent<T>(entity);
                
                return;
            }

            if (!condition && oldState)
            {
                entityManager.RemoveComponent<T>(entity);
            }
        }
        
        private static Dictionary<Type, MethodInfo> m_getComponentDataCache = new();
        private static Dictionary<Type, MethodInfo> m_addComponentDataCache = new();
        private static object[] m_addParams = new object[2];
        private static object[] m_getParams = new object[1];
        
        public static void AddComponentData(this EntityManager entityManager, Entity entity, object componentData)
        {
             // Reference-type components go through AddComponentObject; value types need the
             // generic AddComponentData<T>, which is reached by reflection.
             if (componentData.GetType().IsClass)
             {
                 entityManager.AddComponentObject(entity, componentData);
                 
                 return;
             }
             
             m_addParams[0] = entity;
             
             m_addParams[1] = componentData;
             GetAddComponentData(componentData.GetType()).Invoke(entityManager, m_addParams);
            
             // Clearing the shared argument array drops its references to the entity and the boxed
             // component once the call returns.
             m_addParams[0] = null;
             m_addParams[1] = null;
        }

        public static object GetComponentData(this EntityManager entityManager, Entity entity, Type componentType)
        {
            m_getParams[0] = entity;
            var result = GetGetComponentData(componentType).Invoke(entityManager, m_getParams);
            m_getParams[0] = null;
            
            return result;
        }
        
        public static object GetSharedComponentData(this EntityManager entityManager, Entity entity, Type componentType)
        {
            m_getParams[0] = entity;
            var result = GetGetSharedComponentData(componentType).Invoke(entityManager, m_getParams);
            m_getParams[0] = null;
            
            return result;
        }

        public static BufferManagedAccess GetBufferData(this EntityManager entityManager, Entity entity, Type componentType)
        {
            m_getParams[0] = entity;
            var result = GetGetBufferData(componentType).Invoke(entityManager, m_getParams);
            m_getParams[0] = null;
            
            // The boxed DynamicBuffer returned by reflection is wrapped so callers can enumerate
            // its elements without knowing the element type.
            return new BufferManagedAccess(componentType, result);
        }
            
        private static MethodInfo GetAddComponentData(Type componentType)
        {
            if (m_addComponentDataCache.TryGetValue(componentType, out var methodInfo))
            {
                return methodInfo;
            }
            
            // The first public AddComponentData overload with two parameters whose first is an
            // Entity is taken as the generic method to close over componentType.
            var addComponentDataMethod = typeof(EntityManager).GetMethods().First(m => m.Name == "AddComponentData" && m.GetParameters().Length == 2 && (m.GetParameters()[0]).ParameterType == typeof(Entity));
            var concreteMethod = addComponentDataMethod.MakeGenericMethod(componentType);
            m_addComponentDataCache.Add(componentType, concreteMethod);
            
            return concreteMethod;
        }

        private static MethodInfo GetGetComponentData(Type componentType)
        {
            if (m_getComponentDataCache.TryGetValue(componentType, out var methodInfo))
            {
                return methodInfo;
            }
            
            // The closed method is built once per component type and reused from the cache on
            // later calls.
            var concreteMethod = typeof(EntityManager).GetMethod("GetComponentData").MakeGenericMethod(componentType);
            m_getComponentDataCache.Add(componentType, concreteMethod);
            
            return concreteMethod;
        }
        
        private static MethodInfo GetGetSharedComponentData(Type componentType)
        {
            if (m_getComponentDataCache.TryGetValue(componentType, out var methodInfo))
            {
                return methodInfo;
            }
            
            var concreteMethod = typeof(EntityManager)
                .GetMethod("GetSharedComponentData", new Type[] { typeof(Entity) })
                .MakeGenericMethod(componentType);
            m_getComponentDataCache.Add(componentType, concreteMethod);
            
            return concreteMethod;
        }
        
        private static MethodInfo GetGetBufferData(Type componentType)
        {
            if (m_getComponentDataCache.TryGetValue(componentType, out var methodInfo))
            {
                return methodInfo;
            }
            
            var concreteMethod = typeof(EntityManager)
                .GetMethod("GetBuffer", new Type[] { typeof(Entity) })
                .MakeGenericMethod(componentType);
            m_getComponentDataCache.Add(componentType, concreteMethod);
            
            return concreteMethod;
        }
        
        public class BufferManagedAccess
        {
            private System.Collections.IEnumerable m_buffer;
            private static object[] m_params = new object[1];
            
            /// <summary>
            /// AsNativeArray is looked up on DynamicBuffer closed over the element type and invoked
            /// on the boxed buffer; the returned array is kept as an IEnumerable for Data.
            /// </summary>
            public BufferManagedAccess(Type bufferElementType, object buffer)
            {
                var method = typeof(DynamicBuffer<>).MakeGenericType(bufferElementType).GetMethod("AsNativeArray");
                m_buffer = (System.Collections.IEnumerable) method.Invoke(buffer, null);
            }

            public System.Collections.IEnumerable Data => m_buffer;
        }
    }
}
