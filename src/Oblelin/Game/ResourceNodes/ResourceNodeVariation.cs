/*
 * Pairs a resource node prefab with its spawn weight, which the inspector limits to 0..1 and
 * ResourceNodeVariationController normalizes across its list.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [Serializable]
    public class ResourceNodeVariation
    {
        [SerializeField]
        private GameObject m_resourceNodePrefab;

        public GameObject ResourcdeNodePrefab => m_resourceNodePrefab;

        public float SpawnChance { get => m_spawnChance; set => m_spawnChance = value; }

        [SerializeField, Range(0, 1)]
        private float m_spawnChance = 1f;
    }
}
