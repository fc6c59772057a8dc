using System;
using System.Collections.Generic;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Engine
{
    /// <summary>
    /// What placing an object needs and shows: its cost, the terrain it stands on, how many may be
    /// built (0 or less for no limit), the share of the cost returned on deconstruction, and its
    /// preview and construction VFX prefabs.
    /// </summary>
    [Serializable]
    public class BuildableObjectInfo
    {
        [SerializeField] private List<ItemQuantity> m_requiredItems = new List<ItemQuantity>();
        [SerializeField] private TerrainType m_requiredTerrainType = TerrainType.Any;
        [SerializeField] private int m_constructionLimit;
        [SerializeField] private float m_resourceReturnRate;
        [SerializeField] private GameObject m_preview;
        [SerializeField] private GameObject m_vfx;

        public IReadOnlyList<ItemQuantity> RequiredItems => m_requiredItems;
        public TerrainType RequiredTerrainType => m_requiredTerrainType;
        public int ConstructionLimit => m_constructionLimit;
        public float ResourceReturnRate => m_resourceReturnRate;
        public GameObject Preview => m_preview;
        public GameObject Vfx => m_vfx;
    }
}
