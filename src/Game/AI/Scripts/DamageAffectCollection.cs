/*
 * A read-only list of damage affects that refuses duplicate entries. It also keeps a count for
 * each runtime type, so callers can ask whether any affect of a type is present without scanning
 * the list. Add and Remove keep the list and the counts in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.AI.Scripts
{
    public class DamageAffectCollection : IReadOnlyList<BaseDamageAffect>
    {
        public BaseDamageAffect this[int index] => m_damageAffects[index];

        private readonly List<BaseDamageAffect> m_damageAffects = new List<BaseDamageAffect>();
        /// <summary>
        /// Keyed by exact runtime type, so Contains(Type) does not match base classes or
        /// interfaces.
        /// </summary>
        private readonly Dictionary<System.Type, int> m_damageAffectCount = new Dictionary<System.Type, int>();

        public IEnumerator<BaseDamageAffect> GetEnumerator() => m_damageAffects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int Count => m_damageAffects.Count;

        public bool Add(BaseDamageAffect value)
        {
            // Duplicates are found by List.Contains, which uses Equals; a rejected add leaves the
            // type counts unchanged.
            if (Contains(value))
            {
                return false;
            }
            
            m_damageAffects.Add(value);
            AddType(value.GetType());

            return true;
        }

        public bool Remove(BaseDamageAffect value)
        {
            bool removed = m_damageAffects.Remove(value);
            if (removed)
            {
                RemoveType(value.GetType());
            }
            
            return removed;
        }

        public bool Contains(BaseDamageAffect value) => m_damageAffects.Contains(value);

        /// <summary>
        /// Counts are decremented but their keys are never removed, so a type whose affects were
        /// all removed stays as a key with 0; hence the &gt; 0 check.
        /// </summary>
        public bool Contains(System.Type type) => m_damageAffectCount.ContainsKey(type) && m_damageAffectCount[type] > 0;

        private void AddType(System.Type type)
        {
            if (m_damageAffectCount.ContainsKey(type))
            {
                m_damageAffectCount[type]++;
            }
            else
            {
                m_damageAffectCount.Add(type, 1);
            }
        }
        
        private void RemoveType(System.Type type)
        {
            m_damageAffectCount[type]--;
        }
    }
}
