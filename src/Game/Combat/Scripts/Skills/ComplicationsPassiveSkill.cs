/*
 * Deals extra skill damage to a target in two cases: a POISONED status effect is activated, or the
 * owner lands a critical hit. Both events are handled in the owner's context, and both handlers
 * share one cooldown. A trigger from either one blocks the other until the cooldown ends. Init
 * subscribes both handlers and creates the damage dealer. Destroy undoes both.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;

namespace Game.Combat.Scripts.Skills
{
    public class ComplicationsPassiveSkill : BasePassiveSkill<ComplicationsPassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;
        
        public ComplicationsPassiveSkill(ComplicationsPassiveSkillConfig config) : base(config) { }
        
        public override void Init()
        {
            base.Init();

            // Both handlers are named Complications. The generic type argument picks the matching
            // overload.
            EventBus.WithContext(Owner).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Complications);
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Complications);

            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Complications);
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Complications);

            UnityEngine.Object.Destroy(m_damageDealer);
        }

        public override bool Execute()
        {
            return false;
        }

        private void Complications(BaseStatusEffectEventArgs args)
        {
            // Any other status-effect type is ignored.
            if (IsCooldown || args.StatusEffectType != Weapons_New.StatusEffects.Base.StatusEffectType.POISONED)
            {
                return;
            }

            DealDamage(args.BaseDamageable);
            
            // The cooldown is restarted only after damage was dealt.
            ResetCooldown();
        }
        
        private void Complications(BaseDamageEventArgs args)
        {
            // Non-critical hits are ignored.
            if (IsCooldown || !args.Critical)
            {
                return;
            }
            
            DealDamage(args.Damageable);
            
            ResetCooldown();
        }

        /// <summary>
        /// Resets the damage handler from the skill each time, then hits the given damageable at
        /// its own position.
        /// </summary>
        private void DealDamage(BaseDamageable damageable)
        {
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            m_damageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
        }
    }
}
