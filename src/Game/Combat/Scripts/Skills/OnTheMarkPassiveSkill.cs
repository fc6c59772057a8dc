/*
 * Reacts to damage the owner deals. Init subscribes to the owner-scoped deal-damage event. For
 * every critical hit outside cooldown, the skill fires a pooled dealer from the owner's position
 * and restarts its cooldown. Execute does nothing, so this event is the only trigger. Destroy must
 * remove the listener with the same context, key and handler.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;

namespace Game.Combat.Scripts.Skills
{
    public class OnTheMarkPassiveSkill : BasePassiveSkill<OnTheMarkPassiveSkillConfig>
    {
        private BaseDamageable m_damageable;
        private BaseDamageDealer m_damageDealer;

        public OnTheMarkPassiveSkill(OnTheMarkPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
            m_damageable = Owner.Value.Damageable;
            m_damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnTheMark);
        }

        public override void Destroy()
        {
            base.Destroy();
            m_damageDealer.Release();
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnTheMark);
        }

        public override bool Execute() => false;

        private void OnTheMark(BaseDamageEventArgs args)
        {
            // Non-critical hits are ignored and do not touch the cooldown.
            if (IsCooldown || !args.Critical) return;

            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            // The owner's own damageable is passed as the dealing target, with the owner's
            // position as the contact point.
            m_damageDealer.DealTo(m_damageable, this, Owner.Value.transform.position);
            m_damageDealer.ResetData();
            ResetCooldown();
        }
    }
}
