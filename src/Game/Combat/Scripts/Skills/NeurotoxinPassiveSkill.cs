/*
 * Poisons targets on critical hits. The skill listens to the owner's deal-damage events; when a
 * critical hit lands on a living target off cooldown, it applies a dedicated dealer at the hit
 * point and restarts the cooldown, allowing at most one application per cooldown.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Skills.Base;

namespace Game.Combat.Scripts.Skills
{
    public class NeurotoxinPassiveSkill : BasePassiveSkill<NeurotoxinPassiveSkillConfig>
    {
        private BaseDamageDealer m_poisonDamageDealer;
        
        public NeurotoxinPassiveSkill(NeurotoxinPassiveSkillConfig config) : base(config)
        {
            
        }
        
        public override void Init()
        {
            base.Init();

            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, TryAddPoisonToTarget);

            m_poisonDamageDealer = Config.NeurotoxinDamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, TryAddPoisonToTarget);
        }

        public override bool Execute()
        {
            return false;
        }

        private void TryAddPoisonToTarget(BaseDamageEventArgs args)
        {
            // The cooldown restarts only after an actual application, so non-critical hits and
            // hits on dead targets do not use it up.
            if (IsCooldown)
            {
                return;
            }

            if (!args.Critical)
            {
                return;
            }

            if (args.Damageable.IsDead)
            {
                return;
            }

            // A fresh skill damage handler is set before each application.
            m_poisonDamageDealer.DamageHandler = GetSkillDamageHandler();
            m_poisonDamageDealer.DealTo(args.Damageable, this, args.HitPoint, args.Damageable.DamageAffects);
            
            ResetCooldown();
        }
    }
}
