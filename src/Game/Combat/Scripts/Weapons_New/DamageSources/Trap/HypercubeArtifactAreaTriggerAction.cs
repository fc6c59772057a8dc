/*
 * Tracks which damageables are inside a trigger area from one Run to the next and reacts when they
 * enter or leave. On entry it attaches a dodge damage affect, plays a pooled effect on the target,
 * keeps that effect in a dictionary and posts an enter sound. On exit it undoes these and posts an
 * exit sound. Destroy treats everything still tracked as leaving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Game.AI;
using AK.Wwise;
using Event = AK.Wwise.Event;
using DDA = Game.AI.Scripts.DodgeDamageAffect;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class HypercubeArtifactAreaTriggerAction : BaseTriggerAction
    {
        private readonly HashSet<BaseDamageable> m_damageableSet = new HashSet<BaseDamageable>();
        private readonly Dictionary<BaseDamageable, Weapons_New.VFX.BaseVfx> m_vfxDict = 
            new Dictionary<BaseDamageable, Weapons_New.VFX.BaseVfx>();
        
        [SerializeField] private TriggerAreaComponent m_areaComponent;
        [SerializeReference] private DDA m_affect;
        [SerializeField] private Weapons_New.VFX.UserManagedVfxNullable m_userManagedVfx;
        [SerializeField] private Event m_enterEvent;
        [SerializeField] private Event m_exitEvent;
        
        public override bool Run(Trigger trigger)
        {
            // Afterwards the set holds the damageables found in exactly one of last Run's snapshot
            // and the area's current set. Those now in the area have entered and the rest have
            // left. Example: previous {A,B} and current {B,C} give {A,C}, so C enters and A exits.
            m_damageableSet.SymmetricExceptWith(m_areaComponent.DamageableSet);
            foreach (var damageable in m_damageableSet)
            {
                if (m_areaComponent.DamageableSet.Contains(damageable))
                {
                    OnAreaEnter(damageable);
                }
                else
                {
                    OnAreaExit(damageable);
                }
            }
            
            m_damageableSet.Clear();
            // The snapshot is rebuilt from the area's list for the next Run's comparison.
            for (int i = 0; i < m_areaComponent.Damageables.Count; i++)
            {
                var damageable = m_areaComponent.Damageables[i];
                m_damageableSet.Add(damageable);
            }
            return false;
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);
            
            foreach (var damageable in m_damageableSet)
            {
                OnAreaExit(damageable);
            }
            
            m_damageableSet.Clear();
            m_vfxDict.Clear();
        }

        private void OnAreaEnter(BaseDamageable damageable)
        {
            damageable.AttachReceivingAffect(m_affect);
            var vfx = BehaviourPool<Weapons_New.VFX.BaseVfx, BaseVfxPool>.Get(m_userManagedVfx).Pop().Play(damageable.transform);
            // Dictionary.Add throws on a duplicate key, so enter and exit must alternate for each
            // damageable.
            m_vfxDict.Add(damageable, vfx);
            
            m_enterEvent.Post(damageable.gameObject);
        }

        private void OnAreaExit(BaseDamageable damageable)
        {
            damageable.DeattachReceivingAffect(m_affect);
            
            // The indexer throws KeyNotFoundException when the damageable has no recorded effect.
            var vfx = m_vfxDict[damageable];
            vfx.Stop();
            vfx.Release();
            m_vfxDict.Remove(damageable);
            
            m_exitEvent.Post(damageable.gameObject);
        }
    }
}
