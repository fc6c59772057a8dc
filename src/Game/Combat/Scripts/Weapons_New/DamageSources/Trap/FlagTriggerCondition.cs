/*
 * Passes when the presence of m_hash in the trigger's flags equals m_value, so a false m_value
 * passes while the flag is absent. m_name is not read here.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class FlagTriggerCondition : BaseTriggerCondition
    {
        [SerializeField] private string m_name;
        [SerializeField] private bool m_value;
        [SerializeField] private int m_hash;
        
        public override bool Check(Trigger trigger)
        {
            return m_value == trigger.Flags.Contains(m_hash);
        }
    }
}
