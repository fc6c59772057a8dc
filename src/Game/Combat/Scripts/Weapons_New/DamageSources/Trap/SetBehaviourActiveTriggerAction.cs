/*
 * Enables or disables one component on each Run according to m_active, then finishes in the same
 * call by returning false.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SetBehaviourActiveTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private Behaviour m_behaviour;
        
        [SerializeField]
        private bool m_active;

        public override bool Run(Trigger trigger)
        {
            m_behaviour.enabled = m_active;
            
            return false;
        }
    }
}
