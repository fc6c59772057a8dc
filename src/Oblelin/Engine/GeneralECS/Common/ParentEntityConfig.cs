using System.Collections.Generic;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// A prefab entity config with child configs: each entity it makes gets one entity per child
    /// config, parented to it and listed in its ChildEntityGroup, so the children go with it.
    /// </summary>
    public class ParentEntityConfig : PrefabEntityConfig
    {
        [SerializeField] private List<EntityConfig> m_children = new List<EntityConfig>();

        public IReadOnlyList<EntityConfig> Children => m_children;

        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            EntityManager.AddBuffer<ChildEntityGroup>(entity);
            EntityManager.AddComponent<HasChildrenComponent>(entity);

            foreach (EntityConfig child in m_children)
            {
                Entity childEntity = child.CreateEntity();
                EntityManager.AddComponentData(childEntity, new Parent { Value = entity });
                EntityManager.GetBuffer<ChildEntityGroup>(entity).Add(childEntity);
            }
        }
    }
}
