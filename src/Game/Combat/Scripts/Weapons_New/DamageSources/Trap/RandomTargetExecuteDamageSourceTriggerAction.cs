/*
 * Fires the inherited damage-source executors at one damageable picked at random from a trigger
 * area. Init points every executor's target lookup at a shared TargetPosition. Begin picks the
 * target, stores its position and turns the executors toward it. Run executes each executor until
 * it finishes, then resets it and marks it executed, and returns true until all executors are
 * done.
 */
using System;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class RandomTargetExecuteDamageSourceTriggerAction : ExecuteDamageSourceTriggerAction
    {
        [SerializeField] TriggerAreaComponent m_areaComponent;
        
        private Vector3 TargetPosition { get; set; }

        private bool m_hasTarget;

        public override void Init(Trigger trigger)
        {
            base.Init(trigger);

            // One closure is shared by all executors and reads the property at call time, so each
            // Begin updates the aim point without reassigning anything.
            Func<Vector3> getTargetPoint = () => TargetPosition;

            for (int i = m_executors.Count, j = 0; j < i; j++)
            {
                m_executors[j].GetTargetPoint = getTargetPoint;
            }
        }

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            int count = m_areaComponent.Damageables.Count;
            
            m_hasTarget = count > 0;

            if (!m_hasTarget)
            {
                return;
            }

            // Random.Range with int arguments excludes the max, so the index stays in 0..count-1.
            BaseDamageable target = m_areaComponent.Damageables[UnityEngine.Random.Range(0, count)];
            
            // The position is captured once, so the target moving afterward does not move the aim.
            TargetPosition = target.transform.position;
            
            for (int i = m_executors.Count, j = 0; j < i; j++)
            {
                m_executors[j].Transform.LookAt(TargetPosition, Vector3.up);
            }
        }

        public override bool Run(Trigger trigger)
        {
            if (!m_hasTarget)
            {
                return false;
            }
            
            int executorsCount = m_executors.Count;
            
            for (int i = 0; i < executorsCount; i++)
            {
                IDamageSourceExecutor executor = m_executors[i];

                // A true from Execute keeps that executor running on the next call. False means it
                // finished, so it is reset and recorded below.
                if (m_executed.Contains(executor) || executor.Execute())
                {
                    continue;
                }

                executor.Reset();
                executor.IsAllowed = true;
                m_executorData[i].Reset();

                m_executed.Add(executor);
            }
            
            return m_executed.Count != executorsCount;
        }
    }
}
