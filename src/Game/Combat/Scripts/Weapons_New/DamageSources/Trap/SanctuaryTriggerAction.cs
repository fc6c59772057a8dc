/*
 * Extends the expanding shockwave with a delayed second hit. Each target the wave damages may, by
 * chance, get a timer; when the timer runs out, a second damage dealer hits that target. Begin
 * takes this second dealer from a pool, and Run keeps the action alive while timers are pending,
 * even after the wave stops growing. End drops pending timers and releases the dealer, and a
 * target's death removes one of its pending timers.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SanctuaryTriggerAction : ShockwaveTriggerAction
    {
        /// <summary>
        /// A pending second hit: the target plus the seconds left before it lands.
        /// </summary>
        private class SecondaryDamageTimer
        {
            public BaseDamageable Damageable { get; set; }
            public float Timer { get; set; }
        }
        
        [Range(0f, 1f)]
        [SerializeField] float m_secondaryDamageChance = 1f;
        [SerializeField] float m_secondaryDamageDelay;
        [SerializeField] BaseDamageDealerConfig m_secondaryDamageDealerConfig;

        private BaseDamageDealer m_secondaryDamageDealer;

        private List<SecondaryDamageTimer> m_secondaryTimerList = new List<SecondaryDamageTimer>();

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            m_secondaryDamageDealer = BaseDamageDealerPool.Get(m_secondaryDamageDealerConfig).Pop();
            m_secondaryDamageDealer.DamageHandler = trigger.GetDamageHandler();
        }

        public override bool Run(Trigger trigger)
        {
            bool result = base.Run(trigger);

            // The wave has finished, so the VFX stops now rather than at End, since Run may keep
            // returning true while timers are pending.
            if (!result)
            {
                m_vfx.Stop();
            }
            
            UpdateTimer(trigger);
            
            // For example, if the wave is done but one timer has 0.3 s left, this returns true
            // until UpdateTimer fires that timer.
            return result || m_secondaryTimerList.Count > 0;
        }

        public override void End(Trigger trigger)
        {
            base.End(trigger);
            
            // Hits still pending when End runs are discarded without being dealt.
            m_secondaryTimerList.Clear();
            m_secondaryDamageDealer.Release();
        }

        protected override void DealDamage(Trigger trigger, BaseDamageable target)
        {
            if (RandomExecuteUtils.ShouldExecute(m_secondaryDamageChance))
            {
                SecondaryDamageTimer secondaryDamageTimer =
                    ObjectPool<SecondaryDamageTimer>.Pop();

                secondaryDamageTimer.Damageable = target;
                secondaryDamageTimer.Timer = m_secondaryDamageDelay;

                // Subscribes once per scheduled hit. Each death removes a single matching timer in
                // OnTargetDeath.
                target.DeathOfEvent += OnTargetDeath;
                
                m_secondaryTimerList.Add(secondaryDamageTimer);
            }
            
            base.DealDamage(trigger, target);
        }

        private void UpdateTimer(Trigger trigger)
        {
            // Walks backward, so removing the current timer does not skip the next one.
            for (int i = m_secondaryTimerList.Count - 1; i >= 0; i--)
            {
                SecondaryDamageTimer secondaryDamageTimer = m_secondaryTimerList[i];

                secondaryDamageTimer.Timer -= Time.deltaTime;

                if (secondaryDamageTimer.Timer <= 0.0f)
                {
                    m_secondaryTimerList.Remove(secondaryDamageTimer);

                    // The timer is removed before dealing, so a death caused by this hit can only
                    // remove other pending timers for that target.
                    DealSecondaryDamage(trigger, secondaryDamageTimer.Damageable);

                    ObjectPool<SecondaryDamageTimer>.Push(secondaryDamageTimer);
                }
            }
        }
        
        private void DealSecondaryDamage(Trigger trigger, BaseDamageable damageable)
        {
            // The handler is reread when the delay expires, so whatever damage handler the trigger
            // returns at that moment is used.
            m_secondaryDamageDealer.DamageHandler = trigger.GetDamageHandler();
            m_secondaryDamageDealer.DealTo(damageable, trigger, damageable.transform.position);
            m_secondaryDamageDealer.ResetData();
        }

        /// <summary>
        /// Stops after the first match, so when one target has several pending timers, only one is
        /// removed per death.
        /// </summary>
        private void OnTargetDeath(BaseDamageable damageable)
        {
            for (int i = m_secondaryTimerList.Count - 1; i >= 0; i--)
            {
                var timer = m_secondaryTimerList[i];

                if (timer.Damageable == damageable)
                {
                    m_secondaryTimerList.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
