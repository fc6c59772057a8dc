/*
 * Spreads fire from a damaged target to those near it. When the owner's fire damage-over-time
 * source hurts something and a chance roll passes, this skill's own burn is applied to every
 * damageable in a sphere around the victim that is not already burning. Listening starts in Init
 * and stops in Destroy. The shared overlap buffer and the set are cleared after each handled
 * event, so the next event starts empty.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Oblelin.Engine.Events;
using Game.General.Scripts.RandomUtils;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class BurnThemAllPassiveSkill : BasePassiveSkill<BurnThemAllPassiveSkillConfig>
    {
        /// <summary>
        /// Limits each damageable to one spread per event, since one damageable can own several
        /// colliders caught by the overlap.
        /// </summary>
        private readonly HashSet<BaseDamageable> m_damageableSet = new();
        private static NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;
        
        public BurnThemAllPassiveSkill(BurnThemAllPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            EventBus.WithContext(Owner)
                .AddListener(DamageEvent.DEAL_DAMAGE_EVENT, BurnThemAll);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner)
                .RemoveListener(DamageEvent.DEAL_DAMAGE_EVENT, BurnThemAll);
        }

        public override bool Execute()
        {
            return false;
        }

        private void BurnThemAll(BaseDamageEventArgs args)
        {
            if (IsCooldown) return;
            if (args.DamageType.HasFlag(DamageType.Fire) == false) return;
            if (args.Source is not DOTDamageSource source) return;
            // Damage from this skill's own source is skipped, so a spread burn never triggers
            // further spreading.
            if (args.Source is BurnThemAllDamageSource) return;
            if (RandomExecuteUtils.ShouldExecute(Config.SpreadChance) == false) return;
            
            var originPoint = args.Damageable.transform.position;
            NON_ALLOC_RAYCAST.SphereOverlap(originPoint, Config.Radius, Config.LayerMask);

            for (int result = NON_ALLOC_RAYCAST.Count, i = 0; i < result; i++)
            {
                var hitCollider = NON_ALLOC_RAYCAST.Results[i].Collider;
                var hitPoint = NON_ALLOC_RAYCAST.Results[i].Point;
                
                // Colliders with no registered damageable are skipped.
                if (Map<Collider, BaseDamageable>.Contains(hitCollider))
                {
                    var damageable = Map<Collider, BaseDamageable>.Get(hitCollider);
                
                    if(damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.BURNING) == false)
                    {
                        if (m_damageableSet.Add(damageable))
                        {
                            SpreadFire(damageable, source, hitPoint);
                        }
                    }
                }
            }

            // The cooldown restarts once the roll has passed, even if the sphere held no target.
            ResetCooldown();
            NON_ALLOC_RAYCAST.Clear();
            m_damageableSet.Clear();
        }
        
        private void SpreadFire(BaseDamageable damageable, DOTDamageSource source, Vector3 hitPoint)
        {
            // A pooled dealer applies the burn through the skill's damage handler and is released
            // straight after.
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.BurnThemAllDamageDealerConfig).Pop();
            dealer.DamageHandler = GetSkillDamageHandler();
            dealer.DealTo(damageable, source, hitPoint, damageable.DamageAffects);
            dealer.Release();
        }
    }
}
