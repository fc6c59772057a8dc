/*
 * Authoring settings that attach a ProductionListComponent to an entity; assigning through the
 * Configs setter also fills the component's id list from the serialized configs.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    [Serializable]
    public class ProductionListComponentConfig : IEntityComponentConfig
    {
        [SerializeField]
        private List<ProductionConfig> m_configs = null;
        
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData(entity, new ProductionListComponent
            {
                Configs = m_configs
            });
        }
    }
}
