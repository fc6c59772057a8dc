/*
 * Stores a character's customization as serializable config ids for parts and sets, plus a list of
 * color scheme ids keyed by part type. On first access, the ids are resolved into config objects
 * through ObjectDatabase. The Parts and Sets setters rewrite the id lists from the objects they
 * are given, so the ids and the resolved lists stay in step only when changes go through those
 * setters. Clone copies the id and scheme lists but not the resolved caches, which the copy
 * rebuilds lazily on its own first access.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CharacterCustomization;
using Unity.Entities;
using UnityEngine;
using Game.General.Scripts.CharacterCustomization.Runtime;

[Serializable]
public class CustomizationComponent : IConfigComponentData, IComponentData, ICloneable
{
    [SerializeField] private List<ConfigId> m_partIds;

    /// <summary>
    /// Cache resolved from m_partIds. Null means it has not been resolved yet. Once built, it is
    /// not rebuilt if m_partIds changes by other means.
    /// </summary>
    [Unity.Properties.DontCreateProperty] private List<CustomizationPartConfig> m_parts;

    [Serializable]
    public struct ColorScheme
    {
        public CustomizationPartType PartType;
        public ConfigId Scheme;
    }

    [SerializeField] private List<ColorScheme> m_colorSchemes = new List<ColorScheme>();
    public IReadOnlyList<ColorScheme> ColorSchemes => m_colorSchemes;
    
    [SerializeField] private List<ConfigId> m_setIds;
    [Unity.Properties.DontCreateProperty] private List<CustomizationSetConfig> m_sets;
    
    public List<CustomizationPartConfig> Parts
    {
        get
        {
            // Resolves each id in order, with one database lookup per id. A null id list produces
            // an empty list, and that empty list is cached too.
            if (m_parts == null)
            {
                m_parts = new List<CustomizationPartConfig>();
                if (m_partIds != null)
                {
                    foreach (var id in m_partIds)
                    {
                        m_parts.Add(ObjectDatabase.Instance.GetObject<CustomizationPartConfig>(id));
                    }
                }
            }
            return m_parts;
        }
        set
        {
            m_parts = value;

            // The id list is rebuilt from the new value. Assigning null leaves m_partIds empty, so
            // the next get resolves a fresh empty list.
            m_partIds = new List<ConfigId>();
            if (m_parts != null)
            {
                foreach (var part in m_parts)
                {
                    m_partIds.Add(part.Id);
                }
            }
        }
    }

    public List<CustomizationSetConfig> Sets
    {
        get
        {
            if (m_sets == null)
            {
                m_sets = new List<CustomizationSetConfig> ();
                if (m_setIds != null)
                {
                    foreach (var id in m_setIds)
                    {
                        m_sets.Add(ObjectDatabase.Instance.GetObject<CustomizationSetConfig>(id));
                    }
                }
            }
            return m_sets;
        }
        set
        {
            m_sets = value;
            
            // Populate IDs
            m_setIds = new List<ConfigId>();
            if (m_sets != null)
            {
                foreach (var set in m_sets)
                {
                    m_setIds.Add(set.Id);
                }
            }
        }
    }
    
    public void SetColorScheme(CustomizationPartType partType, CustomizationColorSchemeConfig config)
    {
        // Removing before adding leaves exactly one entry for partType, replacing any earlier
        // scheme. For example, two calls for the same part type end with only the second scheme's
        // id in the list.
        m_colorSchemes.RemoveAll(c => c.PartType == partType);
        m_colorSchemes.Add(new ColorScheme { PartType = partType, Scheme = config.Id });
    }
    
    public void ClearColorSchemes()
    {
        m_colorSchemes.Clear();
    }

    public void RemoveColorScheme(CustomizationPartType partType)
    {
        m_colorSchemes.RemoveAll(c => c.PartType == partType);
    }

    public object Clone()
    {
        return new CustomizationComponent
        {
            m_partIds = (m_partIds != null) ? new List<ConfigId>(m_partIds) : null,
            m_setIds = (m_setIds != null) ? new List<ConfigId>(m_setIds) : null,
            m_colorSchemes = (m_colorSchemes != null) ? new List<ColorScheme>(m_colorSchemes) : null,
        };
    }
}
