/*
 * Waits about one physics step. Begin loads the fixed timestep, and Run subtracts each frame's
 * delta and returns true until the time runs out.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class DelayFixedDeltaTimeTriggerAction : BaseTriggerAction
    {
        private float m_delay;
        
        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);
            m_delay = Time.fixedDeltaTime;
        }
        
        public override bool Run(Trigger trigger)
        {
            m_delay -= Time.deltaTime;
            // Example: fixedDeltaTime 0.02 with 0.0125-second frames returns true once, then
            // false.
            return m_delay > 0;
        }
    }
}
