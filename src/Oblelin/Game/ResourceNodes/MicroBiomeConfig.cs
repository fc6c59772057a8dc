/*
 * A database asset that describes what a micro-biome spot may spawn: a chance of spawning nothing,
 * plus a weighted list of resources. GetRandomSpawn rolls once and walks cumulative chances that
 * start from the nothing share. Normalize rescales the resource chances so that, together with the
 * nothing chance, they sum to 1.
 */
using System;
using Oblelin.Engine.Database;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [CreateAssetMenu(fileName = "MicroBiomeConfig", menuName = "Oblelin/Config/MicroBiome")]
    [UsedImplicitly]
    public class MicroBiomeConfig : DatabaseObject
    {
        [Range(0f, 1f)] [SerializeField] private float m_spawnNothingChance = 1f;
        [SerializeField] private SpawnItem[] m_resources = Array.Empty<SpawnItem>();
        
        [SerializeField] private bool m_tryRespawnOnNextDay;

        public float SpawnNothingChance => m_spawnNothingChance;
        public bool TryRespawnOnNextDay => m_tryRespawnOnNextDay;
        
        public ConfigId GetRandomSpawn()
        {
            var chance = UnityEngine.Random.value;
            // A roll below the nothing chance, or an empty list, yields ConfigId.Empty. With the
            // default nothing chance of 1, no resource ever spawns.
            if (chance < m_spawnNothingChance || m_resources.Length == 0)
            {
                return ConfigId.Empty;
            }

            // Example: nothing 0.5, chances 0.3 and 0.2, roll 0.7. The threshold goes 0.5 to 0.8
            // after the first item, the loop stops, and the first resource is returned.
            var chanceThreshold = m_spawnNothingChance;
            var index = 0;
            // Assumes chances sum to at least the roll; if the total is below 1 a high roll
            // stops at the last resource.
            while (chanceThreshold < chance && index < m_resources.Length)
            {
                chanceThreshold += m_resources[index].SpawnChance;
                index++;
            }

            return m_resources[index - 1].ConfigId;
        }
        
        public SpawnItem[] Resources => m_resources;

        public void Normalize()
        {
            float sum = GetChanceSum();
            float normalizationParam = GetNormalizationParam(sum);
            NormalizeSpawns(normalizationParam);
        }

        private float GetNormalizationParam(float sum)
        {
            if (m_spawnNothingChance >= 1 || sum - m_spawnNothingChance <= 0) return 0f;
            // Only the non-nothing share is scaled. Nothing 0.5 and sum 1.5 give (1-0.5)/(1.5-0.5)
            // = 0.5, which halves each chance. When nothing is 1 or no resource chance remains,
            // every chance becomes 0.
            return (1 - m_spawnNothingChance) / (sum - m_spawnNothingChance);
        }

        private void NormalizeSpawns(float normalizationParam)
        {
            // It will cause problems when value type members are exposed in arrays
            for (int i = 0; i < m_resources.Length; i++)
            {
                var resource = m_resources[i];
                resource.SpawnChance *= normalizationParam;
                m_resources[i] = resource;
            }
        }

        private float GetChanceSum()
        {
            float sum = m_spawnNothingChance;
            foreach (var resource in m_resources)
            {
                sum += float.IsNaN(resource.SpawnChance) ? 0 : resource.SpawnChance;
            }

            return sum;
        }
    }
}
