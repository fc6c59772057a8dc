/*
 * Stateful weighted picker. Each TrySelect call syncs a stored list with the given keys and draws
 * one entry in proportion to its current weight. It then raises every entry by its initial weight
 * and lowers the chosen one by the total, so entries that were not picked gain odds on later calls
 * of the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct WeightWrapper<T> : IComparable<WeightWrapper<T>> where T : IEquatable<T>
{
    public T Value;
    public int InitWeight;
    public int CurrentWeight;
    /// <summary>
    /// Ordering uses InitWeight only, and CurrentWeight plays no part.
    /// </summary>
    public int CompareTo(WeightWrapper<T> other)
    {
        return InitWeight.CompareTo(other.InitWeight);
    }
}
public class WeightSelector<T> where T : IEquatable<T>
{
    public bool TrySelect(Dictionary<T, int> selectableWeights, out T result)
    {
        result = default;
        for (int i = m_weightList.Count -1; i >= 0; i--)
        {
            var weight = m_weightList[i];
            if (!selectableWeights.ContainsKey(weight.Value))
            {
                m_weightList.RemoveAt(i);
            }
        }

        // Keys already held keep their stored weights, so a changed dictionary weight is ignored
        // for them; only new keys take the dictionary value.
        foreach (var kvp in selectableWeights)
        {
            if (!m_weightList.Exists(x => x.Value.Equals(kvp.Key)))
            {
                m_weightList.Add(new WeightWrapper<T>()
                {
                    Value = kvp.Key,
                    CurrentWeight = kvp.Value,
                    InitWeight = kvp.Value
                });
            }
        }

        if (m_weightList.Count == 0)
        {
            return false;
        }
        
        // Sorted by InitWeight, highest first.
        m_weightList.Sort((x,y) => y.CompareTo(x));
        int sum = m_weightList.Sum(x => (x.CurrentWeight > 0 ? x.CurrentWeight : 0));
        float rand = UnityEngine.Random.Range(0.0f, 1.0f);
        float rangeIndex = sum * rand;
        
        int idx = m_weightList.Count - 1;
        float min = 0;
        float max = m_weightList[0].CurrentWeight;
        // Entry i owns the interval (min, max] of running current weights; a draw of exactly 0
        // matches no interval and keeps the fallback, which is the last entry.
        for (int i = 0; i < m_weightList.Count; i++)
        {
            var wrapper = m_weightList[i];
            if (rangeIndex > min && rangeIndex <= max)
            {
                idx = i;
                break;
            }

            min += wrapper.CurrentWeight;
            
            if (i < m_weightList.Count - 1)
            {
                max += m_weightList[i + 1].CurrentWeight;
            }
        }

        // Example: A with init 3 and B with init 1 start at 3 and 1, so the sum is 4. A draw of 2
        // falls in (0,3] and picks A, leaving A at 3+3-4 = 2 and B at 1+1 = 2.
        for (int i = 0; i < m_weightList.Count; i++)
        {
            var wrapper = m_weightList[i];
            wrapper.CurrentWeight += wrapper.InitWeight;
            if (i == idx)
            {
                wrapper.CurrentWeight -= sum;
            }
            m_weightList[i] = wrapper;
        }
        
        if (m_weightList.Count > 0)
        {
            result = m_weightList[idx].Value;
            return true;
        }
        
        return false;
    }
    
    private List<WeightWrapper<T>> m_weightList = new List<WeightWrapper<T>>();
}
