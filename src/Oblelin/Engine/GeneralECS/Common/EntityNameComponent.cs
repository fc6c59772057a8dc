/*
 * Holds a name on an entity as a managed component; the serializable config copies its serialized
 * name into a fresh EntityNameComponent when it populates an entity.
 */
using Oblelin.Engine.Serialization;
using System;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Common
{
    public class EntityNameComponent : IComponentData
    {
        [CreateProperty]
        [SerializeField]
        private string m_name;

        public string Name { get => m_name; set => m_name = value; }
    }

    /// <summary>
    /// Makes the entity's name to be shown in the ECS Window.
    /// </summary>
    [Serializable]
    public class EntityNameComponentConfig : IEntityComponentConfig
    {
        [SerializeField]
        private string m_name;

        /// <summary>
        /// A new managed instance is added per entity, so changing one entity's Name leaves other
        /// entities untouched.
        /// </summary>
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData(entity, new EntityNameComponent { Name = m_name });
        }
    }
}
