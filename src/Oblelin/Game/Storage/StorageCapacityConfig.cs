/*
 * Serializable entity config that holds one storage capacity number and, when applied, adds it to
 * an entity as a StorageCapacityComponent.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.Storage
{
    [System.Serializable]
    public class StorageCapacityConfig : IEntityComponentConfig
    {
        [SerializeField]
        private int m_storageCapacity;

        public StorageCapacityConfig(int capacity)
        {
            m_storageCapacity = capacity;
        }

        /// <summary>
        /// Each call adds a StorageCapacityComponent to the given entity, with Capacity set to
        /// m_storageCapacity.
        /// </summary>
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData(entity, new StorageCapacityComponent()
            {
                Capacity = m_storageCapacity
            });
        }
    }
}
