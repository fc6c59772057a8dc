/*
 * Copies selected combat stats from the trigger's owner into a damage affect and attaches that
 * affect to a configured damageable, then detaches it on Destroy. The copy repeats on every Run so
 * the affect follows the owner's current values. m_isAttached limits attachment to once between
 * Init and Destroy.
 */
using System;
using UnityEngine;
using Oblelin.Game.Character;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AttachDamageStatsTriggerAction : BaseTriggerAction
    {
        [SerializeField] private BaseDamageable m_damageable;
        [SerializeField] private StatKey[] m_statKeys;
        private readonly AttachDamageStatsDamageAffect m_affect = new AttachDamageStatsDamageAffect();
        private bool m_isAttached;

        public override void Init(Trigger trigger)
        {
            base.Init(trigger);

            // Cleared on Init so the next Run attaches the affect again.
            m_isAttached = false;
        }

        public override bool Run(Trigger trigger)
        {
            for (var i = 0; i < m_statKeys.Length; i++)
            {
                var key = m_statKeys[i];
                m_affect.CombatStats[key] = trigger.Owner.Value.CombatStats[key];
            }

            if (m_isAttached)
            {
                return false;
            }
            
            m_damageable.AttachReceivingAffect(m_affect);
            m_isAttached = true;
            return false;
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);

            if (m_isAttached)
            {
                // Detaches only when Run attached it, so a Destroy before any Run leaves the
                // damageable untouched.
                m_damageable.DeattachReceivingAffect(m_affect);
            }
        }
    }
}
