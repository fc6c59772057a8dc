/*
 * Passive skill that, on Init, copies the configured damage affect and attaches it to the owner's
 * damageable in one of three slots: dealing, receiving or final. Destroy detaches that same
 * instance. Execute does nothing. The slot is read from config both times, so attach and detach
 * use the same slot.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class DamageAffectPassiveSkill : BasePassiveSkill<DamageAffectPassiveSkillConfig>
    {
        private BaseDamageAffect m_affect;
        
        public DamageAffectPassiveSkill(DamageAffectPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();

            // Each skill instance attaches its own copy rather than the config's shared object. It
            // keeps the reference so Destroy can detach exactly that instance.
            m_affect = Config.Affect.GetCopy();
            
            // A type value other than these three attaches nothing, and the matching switch in
            // Destroy then detaches nothing.
            switch (Config.AffectType)
            {
                case DamageAffectType.DealingAffect:
                    Owner.Value.Damageable.AttachDealingAffect(m_affect);
                    break;
                case DamageAffectType.ReceivingAffect:
                    Owner.Value.Damageable.AttachReceivingAffect(m_affect);
                    break;
                case DamageAffectType.FinalAffect:
                    Owner.Value.Damageable.AttachFinalAffect(m_affect);
                    break;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            
            switch (Config.AffectType)
            {
                case DamageAffectType.DealingAffect:
                    Owner.Value.Damageable.DeattachDealingAffect(m_affect);
                    break;
                case DamageAffectType.ReceivingAffect:
                    Owner.Value.Damageable.DeattachReceivingAffect(m_affect);
                    break;
                case DamageAffectType.FinalAffect:
                    Owner.Value.Damageable.DeattachFinalAffect(m_affect);
                    break;
            }
        }
        
        public override bool Execute()
        {
            return false;
        }
    }
}
