/*
 * Resets a condition, then Run returns true while the condition's result equals m_value and false
 * otherwise.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ConditionTriggerAction : BaseTriggerAction
    {
        [SerializeReference] private ITriggerCondition m_condition;
        [SerializeField] private bool m_value;
        
        public override bool Run(Trigger trigger)
        {
            m_condition.Reset();
            return m_value == m_condition.Check(trigger);
        }
    }
}
