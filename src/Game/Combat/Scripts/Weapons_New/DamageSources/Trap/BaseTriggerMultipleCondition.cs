/*
 * Base for conditions built from a serialized array of child conditions, which subclasses see
 * read-only. Reset passes down to each child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public abstract class BaseTriggerMultipleCondition : BaseTriggerCondition
    {
        /// <summary>
        /// Starts as an empty array rather than null, so loops over it run zero times when nothing
        /// is assigned.
        /// </summary>
        [SerializeReference] private ITriggerCondition[] m_conditions = Array.Empty<ITriggerCondition>();
        
        public IReadOnlyList<ITriggerCondition> Conditions => m_conditions;

        public override void Reset()
        {
            base.Reset();
            for (int i = 0; i < m_conditions.Length; i++)
            {
                m_conditions[i].Reset();
            }
        }
    }
}
