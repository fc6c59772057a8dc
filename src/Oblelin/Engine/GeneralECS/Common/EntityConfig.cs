using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using Unity.Collections;
using Unity.Entities;
using Engine.GeneralECS.Runtime.Common;

namespace Oblelin.Engine.GeneralECS.Common
{
    [CreateAssetMenu(fileName = "EntityConfig", menuName = "Oblelin/Config/Entity")]
    public class EntityConfig : DatabaseObject
    {
        [SerializeField] protected List<IEntityComponentConfig> m_entityComponentConfigs = new List<IEntityComponentConfig>();

        // Direct wrappers around components
        [SerializeField] protected List<IConfigComponentData> m_configComponentDatas = new List<IConfigComponentData>();

        [SerializeField] private int m_version;

        private void UpdateVersion()
        {
            m_version++;
        }

        public IReadOnlyList<IEntityComponentConfig> EntityComponentConfigs => m_entityComponentConfigs;
        public int Version => m_version;

        public bool TryGetComponentData<T>(out T result) where T : IConfigComponentData
        {
            if ( m_configComponentDatas == null )
            {
                result = default;
                return false;
            }

            foreach ( var entityComponentData in m_configComponentDatas )
            {
                if ( entityComponentData is T componentData )
                {
                    result = componentData;
                    return true;
                }
            }

            result = default;
            return false;
        }

        public bool HasComponentData<T>() where T : IConfigComponentData
        {
            if ( m_configComponentDatas == null )
            {
                return false;
            }

            foreach ( var entityComponentData in m_configComponentDatas )
            {
                if ( entityComponentData is T )
                {
                    return true;
                }
            }

            return false;
        }

        public bool TryGetEntityComponentConfig<T>(out T result) where T : IEntityComponentConfig
        {
            if ( m_entityComponentConfigs == null )
            {
                result = default;
                return false;
            }

            foreach ( var entityComponent in m_entityComponentConfigs )
            {
                if ( entityComponent is T componentData )
                {
                    result = componentData;
                    return true;
                }
            }

            result = default;
            return false;
        }

        public bool HasEntityComponentConfig<T>() where T : IEntityComponentConfig
        {
            if ( m_entityComponentConfigs == null )
            {
                return false;
            }

            foreach ( var entityComponent in m_entityComponentConfigs )
            {
                if ( entityComponent is T )
                {
                    return true;
                }
            }

            return false;
        }

        protected EntityManager EntityManager => World.DefaultGameObjectInjectionWorld.EntityManager;

        public virtual void InitializeEntity(Entity entity)
        {
            PopulateEntity(EntityManager, entity);
        }

        protected virtual void PopulateEntity(EntityManager entityManager, Entity entity)
        {
            entityManager.AddSharedComponentData(entity, new global::Engine.GeneralECS.Runtime.Common.ConfigComponent
                                                         {
                                                             Value = this,
                                                             Version = m_version
                                                         });

            if ( m_configComponentDatas != null )
            {
                foreach ( var componentData in m_configComponentDatas )
                {
                    if ( componentData == null )
                    {
                        Debug.LogError("Component is null in config " + name);
                        continue;
                    }

                    EntityManagerHelper.AddComponentData(entityManager, entity, componentData);
                }
            }

            if ( m_entityComponentConfigs != null )
            {
                foreach ( var componentConfig in m_entityComponentConfigs )
                {
                    if ( componentConfig == null )
                    {
                        Debug.LogError("Component is null in config $" + name);
                        continue;
                    }

                    componentConfig.AddComponentData(entityManager, entity);
                }
            }
        }

        public virtual void ValidateLoadedEntity(EntityManager entityManager, Entity entity)
        {
            // quick check to see if we need to do anything to the entity
            var configComponent = entityManager.GetSharedComponentData<global::Engine.GeneralECS.Runtime.Common.ConfigComponent>(entity);
            if ( configComponent.Version == Version )
            {
                return;
            }

            using var originalTypes = entityManager.GetComponentTypes(entity, Allocator.Persistent);
            var originalTypesHashSet = new HashSet<Type>();
            foreach ( var component in m_configComponentDatas )
            {
                if ( component == null )
                {
                    continue;
                }

                originalTypesHashSet.Add(component.GetType());
            }

            for ( var i = 0; i < originalTypes.Length; i++ )
            {
                var originalType = originalTypes[i];
                var managedType = originalType.GetManagedType();
                if ( !typeof(IConfigComponentData).IsAssignableFrom(managedType) )
                {
                    continue;
                }

                if ( originalTypesHashSet.Contains(managedType) )
                {
                    continue;
                }

                entityManager.RemoveComponent(entity, originalType);
            }

            PopulateEntity(entityManager, entity);
        }

        public Entity CreateEntity()
        {
            var entity = EntityManager.CreateEntity();
            InitializeEntity(entity);
            return entity;
        }

        public virtual void InitializeZoneEntity(Entity entity)
        {
        }
    }
}
