/*
 * Picks weighted random items from an authored list. GetList filters the entries by an optional
 * whitelist, then asks a WeightedGenerator built from the remaining values and weights for count
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Game.AI;
using Game.Combat.Missions;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Missions.Spawn
{
    public class WeightedListConfig<T> : ScriptableObject
    {
        [FormerlySerializedAs("m_enemiesList")]
        [SerializeField] private List<WeightedObject<T>> m_list;
        
        public List<T> GetList(int count, IEnumerable<T> whiteList = null)
        {
            List<T> result = new List<T>();
            List<T> enemies = new List<T>();
            List<int> weights = new List<int>();
            foreach (WeightedObject<T> weightedEnemy in m_list)
            {
                // Contains here is the LINQ extension, a linear scan of the whitelist for each
                // entry; a null whitelist keeps every entry.
                if (whiteList != null && !whiteList.Contains(weightedEnemy.Value))
                {
                    continue;
                }
                
                enemies.Add(weightedEnemy.Value);
                weights.Add(weightedEnemy.Weight);
            }

            // An empty list, or a whitelist that matches nothing, returns an empty result without
            // building the generator. A count of zero or less also yields an empty list.
            if (weights.Count == 0)
                return result;

            WeightedGenerator<T> generator = new WeightedGenerator<T>(enemies, weights);

            for (int  i = 0; i < count; i++)
            {
                result.Add(generator.GetNext());
            }

            return result;
        }
    }
}
