/*
 * Managed ECS component recording which slot config and slot index an add-on occupies. Only the
 * config id and slot index are serialized. The config object is a cache that the getter fills from
 * the object database on first use, and the setter keeps the id in step with it.
 */
using System;
using Oblelin.Engine.Database;
using Oblelin.Engine.Singletons;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class BuildingAddOnSlotComponent : IComponentData, ICloneable
    {
        [SerializeField] private ConfigId                   m_id;
        [DontCreateProperty] private BuildingAddOnSlotConfig      m_config;
        [SerializeField] private int                        m_slotIndex;

        public BuildingAddOnSlotConfig AddOnSlotConfig
        {
            get
            {
                if (m_config == null)
                {
                    // Resolved lazily, for example after loading, when only m_id has been
                    // restored.
                    m_config = ObjectDatabase.Instance.GetObject<BuildingAddOnSlotConfig>(m_id);
                }
                return m_config;
            }
            set
            {
                m_config = value;
                // A null config stores ConfigId.Empty, so the id never keeps pointing at a
                // previous config.
                m_id = value == null ? ConfigId.Empty : value.Id;
            }
        }
        
        public int                          SlotIndex
        {
            get => m_slotIndex;
            set => m_slotIndex = value;
        }

        /// <summary>
        /// The cached config reference is shared with the copy, not duplicated.
        /// </summary>
        public object Clone() => new BuildingAddOnSlotComponent()
        {
            m_id = m_id,
            m_slotIndex = m_slotIndex,
            m_config = m_config
        };
    }
}
