/*
 * Reacts to the owner dealing damage: when the damaged target dies and a chance roll succeeds, it
 * deals configured damage to every damageable found in a cone around the dead target. Init adds
 * the deal-damage listener in the owner's context and creates a damage dealer on the owner, and
 * Destroy undoes both. The checks run in the order cooldown, death, chance, so the random roll
 * happens only for kills made outside the cooldown.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.RandomUtils;
using UnityEngine;
using UnityEngine.Assertions;
using Ease = DG.Tweening.Ease;

namespace Game.Combat.Scripts.Skills
{
    public class PinDownPassiveSkill : BasePassiveSkill<PinDownPassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;
        
        public PinDownPassiveSkill(PinDownPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            Oblelin.Engine.Events.EventBus.WithContext(Owner)
                .AddListener<BaseDamageEventArgs>(Oblelin.Game.AI.DamageEvent.DEAL_DAMAGE_EVENT, PinDown);

            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();

            Oblelin.Engine.Events.EventBus.WithContext(Owner)
                .RemoveListener<BaseDamageEventArgs>(Oblelin.Game.AI.DamageEvent.DEAL_DAMAGE_EVENT, PinDown);
            
            Object.Destroy(m_damageDealer);
        }

        private void PinDown(BaseDamageEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }

            if (!args.Damageable.IsDead)
            {
                return;
            }

            // The chance formula is evaluated on every qualifying kill, so it follows the skill's
            // current attributes.
            if (!RandomExecuteUtils.ShouldExecute(SkillUtils.Calculate(this, Config.ChanceFormula)))
            {
                return;
            }
            
            // The cone's origin and orientation come from the dead target's transform; the hit
            // position passed to DealTo is the owner's position.
            Transform ownerTransform = args.Damageable.transform;

            IEnumerable<BaseDamageable> targets = TargetableSearch<BaseDamageable>.GetTargets
            (
                ownerTransform.position, 
                ownerTransform.forward, 
                ownerTransform.up,
                Config.SearchAngle, 
                Config.SearchRadius,
                LayerMask, 
                TargetMask
            );
            
            foreach (var target in targets)
            {
                // The handler is reassigned for each target because the one dealer is shared
                // across all hits.
                m_damageDealer.DamageHandler = GetSkillDamageHandler();
                m_damageDealer.DealTo(target, this, Owner.Value.transform.position, target.DamageAffects);
            } 
            
            // The cooldown starts after a successful roll even if the search found no targets.
            ResetCooldown();
        }
        
        public override bool Execute()
        {
            return false;
        }
    }
}
