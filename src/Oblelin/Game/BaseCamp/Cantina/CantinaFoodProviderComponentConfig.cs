/*
 * Turns a serialized list of item configs into ECS data. It tags the entity with
 * CantinaFoodProviderComponent and fills a ConfigIdBufferElement buffer with each config's Id.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.Cantina
{
    public class CantinaFoodProviderComponentConfig : IEntityComponentConfig
    {
        [SerializeField]
        private List<ItemConfig> m_items;

        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponent<CantinaFoodProviderComponent>(entity);

            var itemConfigIds = entityManager.AddBuffer<ConfigIdBufferElement>(entity);
            // Ids keep list order and duplicates stay duplicated. An empty list leaves an empty
            // buffer on the entity.
            foreach (var itemConfig in m_items)
            {
                itemConfigIds.Add(new ConfigIdBufferElement{Value = itemConfig.Id});
            }
        }
    }
}
