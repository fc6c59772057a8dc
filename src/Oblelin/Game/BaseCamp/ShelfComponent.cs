/*
 * Holds a shelf's ticket counter as ECS component data. It also provides a serializable config
 * that, when applied to an entity, adds a full counter and a buffer of the item config ids
 * assigned to the shelf.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public struct ShelfComponent : IComponentData
    {
        public int TicketCount;

        public int MaxTicketCount;

        /// <summary>
        /// Starts the shelf full, with the current and maximum ticket counts both set to the given
        /// value.
        /// </summary>
        public ShelfComponent(int count)
        {
            TicketCount = count;
            MaxTicketCount = count;
        }
    }

    [Serializable]
    public struct ShelfConfigComponent : IEntityComponentConfig
    {
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData(entity, new ShelfComponent(m_ticketCount));

            // The buffer gets one element per id in m_items. Because m_items is a HashSet,
            // duplicate ids are already removed and the order of elements is not fixed.
            DynamicBuffer<ConfigIdBufferElement> buffer = entityManager.AddBuffer<ConfigIdBufferElement>(entity);

            foreach (ConfigId id in m_items)
            {
                buffer.Add(new ConfigIdBufferElement { Value = id });
            }
        }

        #region Fields

        [UnityEngine.SerializeField]
        private int m_ticketCount;

        [UnityEngine.SerializeField]
        [DatabaseId(ObjectType = typeof(ItemConfig), DrawLabel = false)]
        private HashSet<ConfigId> m_items;

        #endregion
    }
}
