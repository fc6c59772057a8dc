/*
 * Heals the owner by a fixed share of its maximum health each time the owner's damageable raises
 * the DAMAGE_AFFECTED_IGNORED event, at most once per cooldown. The config asset supplies that
 * share and builds the skill. Init adds the listener on the event bus scoped to the owner's
 * damageable, and Destroy removes it from the same context, so the two calls must be paired on the
 * same owner.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "AdrenalinePassiveSkillConfig", menuName = "Skills/Passive/AdrenalinePassiveSkillConfig")]
    public class AdrenalinePassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Limited to 0..1 in the inspector, so one heal restores at most the owner's full maximum
        /// health.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float m_healMultiplier;
        
        public float HealthMultiplier => m_healMultiplier;

        public override BaseSkill Create()
        {
            return new AdrenalinePassiveSkill(this);
        }
    }
    
    public class AdrenalinePassiveSkill : BasePassiveSkill<AdrenalinePassiveSkillConfig>
    {
        public AdrenalinePassiveSkill(AdrenalinePassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            
            Oblelin.Engine.Events.EventBus.WithContext(Owner.Value.Damageable).AddListener<AffectedDamageEventArgs>(Oblelin.Game.AI.DamageEvent.DAMAGE_AFFECTED_IGNORED, Adrenaline);
        }
        
        public override void Destroy()
        {
            base.Destroy();
            
            Oblelin.Engine.Events.EventBus.WithContext(Owner.Value.Damageable).RemoveListener<AffectedDamageEventArgs>(Oblelin.Game.AI.DamageEvent.DAMAGE_AFFECTED_IGNORED, Adrenaline);
        }

        /// <summary>
        /// The passive has no manual action; its effect runs only from the event listener.
        /// </summary>
        public override bool Execute()
        {
            return false;
        }
        
        private void Adrenaline(AffectedDamageEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }

            // Worked example: a multiplier of 0.25 and a MaxValue of 200 heal 50 points; MaxValue
            // is read at trigger time, so the heal follows the current maximum.
            float healthAmount = Config.HealthMultiplier * Owner.Value.HealthLogic.MaxValue;
            Owner.Value.Damageable.Heal(healthAmount);
            
            // The cooldown starts only after a heal; events that arrive during the cooldown are
            // dropped, not queued.
            ResetCooldown();
        }
    }
}
