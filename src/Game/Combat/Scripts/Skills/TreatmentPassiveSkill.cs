/*
 * Each Execute removes one random buff from the owner and, if something was removed, plays an
 * optional effect at the weapon's treatment container. The cooldown restarts on every Execute,
 * whether or not anything was removed.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class TreatmentPassiveSkill : BasePassiveSkill<TreatmentPassiveSkillConfig>
    {
        private Transform m_container;
            
        public TreatmentPassiveSkill(TreatmentPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            
            // The container transform is looked up once at Init by its id in the weapon logic's
            // containers.
            m_container = WeaponLogic.Containers[HumanoidWeaponLogic.VFX_TREATMENT_CONTAINER_ID];
        }

        public override bool Execute()
        {
            Treatment();
            ResetCooldown();
            
            return false;
        }

        private void Treatment()
        {
            var owner = Owner.Value;
            if (SkillUtils.RemoveRandomBuffFromDamageable(owner.Damageable))
            {
                if (Config.VisualEffect.IsValid)
                {
                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.VisualEffect).Pop().Play(m_container);
                }
            }
        }
    }
}
