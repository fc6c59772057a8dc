/*
 * Exposes a GameObject's Unity components to ECS: Inject adds each one to the given entity as a
 * managed component object and records its ECS type, and OnDestroy later removes those recorded
 * types from the entity through the manager saved at injection.
 */
using System;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Oblelin.Engine.GeneralECS.Common
{
    [ChunkSerializable]
    public class EntityInject : MonoBehaviour, IEntityProvider
    {
        public Entity Entity => m_entity;

        private Entity m_entity;
        private EntityManager m_entityManager;
        private ComponentType[] m_injectedComponentTypes = Array.Empty<ComponentType>();

        public void Inject(Entity entity, EntityManager dstManager)
        {
            m_entity = entity;
            m_entityManager = dstManager;

            var components = GetComponents(typeof(Component));
            // Sized to the full component list, which includes this script and the Transform;
            // until Inject runs the array stays empty, so OnDestroy then removes nothing.
            m_injectedComponentTypes = new ComponentType[components.Length];
            for (var i = 0; i < components.Length; i++)
            {
                var component = components[i];
                m_injectedComponentTypes[i] = ComponentType.FromTypeIndex(TypeManager.GetTypeIndex(component.GetType()));

                dstManager.AddComponentObject(entity, component);
            }
        }

        private void OnDestroy()
        {
            if (!Application.isPlaying || World.DefaultGameObjectInjectionWorld == null)
            {
                return;
            }

            foreach ( var type in m_injectedComponentTypes )
            {
                m_entityManager.RemoveComponent(m_entity, type);
            }
        }
    }
}
