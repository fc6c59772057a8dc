/*
 * Spawns a damageable shield around the owner for a set time, switching the owner's target mask to
 * the IGNORE mask meanwhile. The shield ends on the first of three things: the timer running out,
 * the shield dying or the owner dying. Every ending goes through OnDeathEvent. m_notDead marks a
 * live shield and blocks another cast.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class EnergyShieldActiveSkill : BaseActiveSkill<EnergyShieldActiveSkillConfig>
    {
        private const string IGNORE_MASK_NAME = "IGNORE";
        
        private static readonly TargetBitMask IGNORE_TARGET_MASK = TargetBitMask.GetMask(IGNORE_MASK_NAME);
        
        private Skills.EnergyShield.EnergyShieldModel m_model;
        private float m_duration;
        private bool m_notDead;

        public EnergyShieldActiveSkill(EnergyShieldActiveSkillConfig config) : base(config)
        {
            
        }

        public override bool CanExecute()
        {
            // A new shield can start only when none is up.
            return base.CanExecute() && m_notDead == false;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (m_notDead)
            {
                m_duration -= deltaTime;

                if (m_duration <= 0f)
                {
                    OnDeathEvent();
                }
            }
        }

        public override bool Execute()
        {
            m_model = Object.Instantiate(Config.Model);
            m_model.Setup(Config.Health, Config.Scale, Config.Offset, Owner.Value);
            Owner.Value.Damageable.TargetMask = IGNORE_TARGET_MASK;
            m_duration = Config.Duration;
            // Both death events are hooked so whichever comes first tears the shield down.
            // OnDeathEvent unhooks both of them.
            m_model.Damageable.DeathEvent += OnDeathEvent;
            Owner.Value.Damageable.DeathEvent += OnDeathEvent;
            Config.StartEvent.Post(Owner.Value.gameObject);
            m_notDead = true;
            ReduceEnergy();
            ResetCooldown();
            
            return false;
        }

        private void OnDeathEvent()
        {
            m_notDead = false;

            if (Owner.IsNull() == false)
            {
                // Sets the owner's mask to the shield damageable's current mask. The owner side is
                // skipped if the owner is gone.
                Owner.Value.Damageable.TargetMask = m_model.Damageable.TargetMask;
                Owner.Value.Damageable.DeathEvent -= OnDeathEvent;   
            }
            
            m_model.Damageable.DeathEvent -= OnDeathEvent;
            Object.Destroy(m_model.gameObject);
        }
    }
}
