/*
 * A managed ECS component holding a list of production configs, stored only as config ids and
 * resolved through the ObjectDatabase singleton on first read. The Configs setter keeps the id
 * list in step, Has searches the resolved configs, and Clone copies the ids only.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    public class ProductionListComponent : IComponentData, System.ICloneable
    {
        [SerializeField]
        private List<ConfigId> m_ids = null;

        [Unity.Properties.DontCreateProperty]
        private List<ProductionConfig> m_configs = null;
        
        /// <summary>
        /// Resolved once and cached. Setting Configs to null leaves an empty id list, so the next
        /// read resolves to an empty list.
        /// </summary>
        public List<ProductionConfig> Configs
        {
            get
            {
                if (m_configs == null)
                {
                    m_configs = new List<ProductionConfig>();
                    foreach (var id in m_ids)
                    {
                        m_configs.Add(SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ProductionConfig>(id));
                    }
                }
                return m_configs;
            }
            set
            {
                m_configs = value;
                m_ids = new List<ConfigId>();

                if (m_configs != null)
                {
                    foreach (var config in m_configs)
                    {
                        m_ids.Add(config.Id);
                    }
                }
            }
        }

        public bool Has(ProductionConfig config)
        {
            foreach (var productionConfig in Configs)
            {
                if (productionConfig == config)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The clone gets its own copy of the id list and resolves its configs again on first
        /// access.
        /// </summary>
        public object Clone()
        {
            return new ProductionListComponent
            {
                m_ids = new List<ConfigId>(m_ids)
            };
        }
    }
}
