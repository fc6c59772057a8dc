/*
 * Database asset describing what a spawn point may produce: a chance of spawning nothing, weighted
 * items, a next-day respawn flag and unlock requirements. GetRandomSpawn maps one random roll onto
 * cumulative weights that start at the nothing chance; Normalize rescales the item weights so
 * that, together with the nothing chance, they add up to 1.
 */
using System;
using Oblelin.Engine.Database;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
    [CreateAssetMenu(fileName = "SpawnPrefabEntityConfig", menuName = "Oblelin/Config/SpawnPrefabEntity")]
    public class PrefabEntityBiomeConfig : DatabaseObject
    {
        [Range(0f,1f), SerializeField] 
        private float m_spawnNothingChance = 1f;

        [SerializeField] 
        private PrefabEntitySpawnItem[] m_spawnItems = Array.Empty<PrefabEntitySpawnItem>();

        [SerializeField]
        private bool m_tryRespawnOnNextDay;
        
        [SerializeField]
        private UnlockRequirements m_unlockRequirements;

        public float SpawnNothingChance => m_spawnNothingChance;
        public PrefabEntitySpawnItem[] SpawnItems => m_spawnItems;
        public bool TryRespawnOnNextDay => m_tryRespawnOnNextDay;
        public UnlockRequirements UnlockRequirements => m_unlockRequirements;
        
        public ConfigId GetRandomSpawn()
        {
            float roll = UnityEngine.Random.value;
            // A roll below the nothing chance, or an empty item list, yields ConfigId.Empty.
            if (roll < m_spawnNothingChance || m_spawnItems.Length == 0)
            {
                return ConfigId.Empty;
            }
                
            // Example: nothing chance 0.5, items weighted 0.3 and 0.2, roll 0.7; the accumulator
            // goes 0.5 then 0.8 and stops with i = 1, so the first item is returned.
            float chanceAcumulator = m_spawnNothingChance;
            int i = 0;
            // Needs the weights to reach the roll; if their sum falls short, it stops at the last
            // item.
            while (chanceAcumulator < roll && i < m_spawnItems.Length)
            {
                chanceAcumulator += m_spawnItems[i++].SpawnChance;
            }

            return m_spawnItems[i-1].ConfigId;
        }

        public void Normalize()
        {
            float sum = GetChanceSum();
            float normalizationParam = GetNormalizationParam(sum);
            NormalizeSpawns(normalizationParam);
        }

        private float GetNormalizationParam(float sum)
        {
            // With a nothing chance of 1 or more, or no positive item weight, the factor is 0 and
            // every item weight becomes 0.
            if (m_spawnNothingChance >= 1f || (sum - m_spawnNothingChance) <= 0f)
            {
                return 0f;
            }

            // Example: nothing 0.6 and items 0.2 and 0.6 give sum 1.4 and factor 0.4 / 0.8 = 0.5,
            // so the items become 0.1 and 0.3.
            return (1f - m_spawnNothingChance) / (sum - m_spawnNothingChance);
        }

        private void NormalizeSpawns(float normalizationParam)
        {
            for (int i = 0; i < m_spawnItems.Length; i++)
            {
                var spawnItems = m_spawnItems[i];
                spawnItems.SpawnChance *= normalizationParam;

                m_spawnItems[i] = spawnItems;
            }
        }

        private float GetChanceSum()
        {
            float sum = m_spawnNothingChance;
            foreach (var spawnItems in m_spawnItems)
            {
                // NaN weights count as zero in the sum.
                sum += float.IsNaN(spawnItems.SpawnChance) ? 0f : spawnItems.SpawnChance;
            }

            return sum;
        }
    }
}
