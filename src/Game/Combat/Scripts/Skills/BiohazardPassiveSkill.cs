/*
 * Turns the owner's kills into explosions. Whenever the owner deals damage and the damaged target
 * is now dead, it rolls ExplodeChance. If the roll succeeds, it plays the effects and deals the
 * configured damage at the corpse's position, then starts its cooldown. Init subscribes the
 * handler and creates the damage dealer. Destroy undoes both.
 */
using Oblelin.Engine.Events;
using UnityEngine;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.RandomUtils;

namespace Game.Combat.Scripts.Skills
{
    public class BiohazardPassiveSkill : BasePassiveSkill<BiohazardPassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;

        public BiohazardPassiveSkill(BiohazardPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();
            
            // Subscribes in the owner's context, so only damage dealt by this owner is seen.
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Biohazard);

            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Biohazard);

            UnityEngine.Object.Destroy(m_damageDealer);
        }
        
        private void Biohazard(BaseDamageEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }

            // Only hits that left the target dead go on.
            if (!args.Damageable.IsDead)
            {
                return;
            }

            // A failed roll returns before ResetCooldown, so a miss does not use up the cooldown.
            if (!RandomExecuteUtils.ShouldExecute(Config.ExplodeChance))
            {
                return;
            }
            
            var damageable = args.Damageable;
            var position = damageable.transform.position;
            
            // Aesthetics
            if (Config.ExplodeVfx.IsValid)
            {
                // The explosion sound is posted only inside this check, so it is tied to a valid
                // VFX being set.
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplodeVfx.Value).Pop().Play(position);
                Config.ExplosionEvent.Post(damageable.gameObject);
            }
            
            // Damaging Logic
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            // The dead target itself is passed as the damage target, at its own position.
            m_damageDealer.DealTo(damageable, this, position, damageable.DamageAffects);
            
            // The cooldown starts only after an explosion actually happened.
            ResetCooldown();
        }

        public override bool Execute()
        {
            return false;
        }
    }
}
