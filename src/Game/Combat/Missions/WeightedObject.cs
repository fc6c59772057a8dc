/*
 * Serializable value paired with a selection weight from 0 to 100 (default 1), used by weighted
 * lists.
 */
using System;
using UnityEngine;

namespace Game.Combat.Missions
{
    [Serializable]
    public class WeightedObject<T>
    {
        [SerializeField] private T m_value;
        [SerializeField, Range(0, 100)] private int m_weight = 1;
        public T Value => m_value;
        public int Weight => m_weight;
    }
}
