/*
 * Passive skill that listens for the damage its owner deals. When the hit target is dead and no
 * cooldown runs, it plays an optional effect, posts the explosion event and deals its own damage
 * at the target's position. Init subscribes the handler and creates the dealer on the owner's
 * object; Destroy undoes both.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    /// <summary>
    /// A target killed by the owner explodes where it falls, once per cooldown.
    /// </summary>
    public class VolatilityPassiveSkill : BasePassiveSkill<VolatilityPassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;

        public VolatilityPassiveSkill(VolatilityPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();

            // Uses the same context, event and delegate as Destroy, so the removal there finds
            // this listener.
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Volatility);

            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();

            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Volatility);

            Object.Destroy(m_damageDealer);
        }

        public override bool Execute()
        {
            // Never reports itself active; all the work happens in the event handler.
            return false;
        }

        private void Volatility(BaseDamageEventArgs args)
        {
            // Non-lethal hits and hits during cooldown do nothing and leave the cooldown
            // untouched.
            if (IsCooldown || !args.Damageable.IsDead)
            {
                return;
            }

            var damageable = args.Damageable;
            var position = damageable.transform.position;

            if (Config.ExplosionEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionEffect.Value).Pop().Play(position);
            }
            Config.ExplosionEvent.Post(damageable.gameObject);

            // Taken fresh on each explosion.
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            m_damageDealer.DealTo(damageable, this, position, damageable.DamageAffects);

            ResetCooldown();
        }
    }
}
