/*
 * Passive skill triggered when the owner deals damage: if the damaged target ends up dead and the
 * skill is off cooldown, its damage dealer applies the skill's damage, with morale disabled, to
 * the owner's own damageable at the owner's position, then the cooldown restarts.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SocializerSkills
{
    public class OwnagePassiveSkill : BasePassiveSkill<OwnagePassiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;
        
        public OwnagePassiveSkill(OwnagePassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Ownage);
            // The config's layers and target mask are copied onto the skill, and a damage dealer
            // is created on the owner's game object; Destroy removes the listener and destroys
            // that dealer.
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Ownage);
            Object.Destroy(m_damageDealer);
        }

        private void Ownage(BaseDamageEventArgs args)
        {
            if (IsCooldown || !args.Damageable.IsDead)
                return;

            var hitObj = Owner.Value.Damageable;
            m_damageDealer.DamageHandler = GetSkillDamageHandler().DisableMorale();
            m_damageDealer.DealTo(hitObj, this, Owner.Value.transform.position, hitObj.DamageAffects);
            ResetCooldown();
        }

        public override bool Execute()
        {
            return false;
        }
    }
}
