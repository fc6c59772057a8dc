/*
 * Listens for status effects activated on the event bus scoped to the owner. When the activated
 * effect is a stun-type disallow effect, it deals configured damage to the affected damageable and
 * starts the cooldown. Init adds the listener and creates a damage dealer component on the owner,
 * and Destroy removes the listener and destroys that component.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "OverwhelmPassiveSkillConfig", menuName = "Skills/Passive/OverwhelmPassiveSkillConfig")]
    public class OverwhelmPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public override BaseSkill Create()
        {
            return new OverwhelmPassiveSkill(this);
        }
    }
    
    public class OverwhelmPassiveSkill : BasePassiveSkill<OverwhelmPassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;
        
        public OverwhelmPassiveSkill(OverwhelmPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            Oblelin.Engine.Events.EventBus.WithContext(Owner)
                .AddListener<BaseStatusEffectEventArgs>(Oblelin.Game.AI.StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Overwhelm);
            
            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            Oblelin.Engine.Events.EventBus.WithContext(Owner)
                .RemoveListener<BaseStatusEffectEventArgs>(Oblelin.Game.AI.StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Overwhelm);
            
            Object.Destroy(m_damageDealer);
        }

        public override bool Execute()
        {
            return false;
        }

        /// <summary>
        /// The damaged target is the damageable carried in the event args, and the hit is placed at
        /// that target's own position.
        /// </summary>
        private void Overwhelm(BaseStatusEffectEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }
            
            var damageable = args.BaseDamageable;
            
            // The property pattern matches only a DisallowStatusEffect whose Config.Status is
            // STUN; a null Config fails the match instead of throwing.
            if (args.StatusEffect is DisallowStatusEffect {Config: {Status: ActionType.STUN}})
            {
                // The handler is reassigned before each hit, so the shared dealer uses the skill's
                // current damage handler.
                m_damageDealer.DamageHandler = GetSkillDamageHandler();
                m_damageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
                // Only a stun, which deals the damage, starts the cooldown; other effects leave the
                // skill ready.
                ResetCooldown();
            }
        }
    }
}
