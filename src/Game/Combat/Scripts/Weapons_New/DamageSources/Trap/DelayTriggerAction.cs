/*
 * Counts down m_seconds from Begin, and Run returns true until the time is used up.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class DelayTriggerAction : BaseTriggerAction
    {
        [Min(0)]
        [SerializeField] private float m_seconds;
        private float m_delay;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);
            m_delay = m_seconds;
        }

        public override bool Run(Trigger trigger)
        {
            m_delay -= Time.deltaTime;
            // Example: 0.5 seconds with 0.25-second frames returns true once, then false. A value
            // of 0 returns false on the first Run.
            return m_delay > 0;
        }
    }
}
