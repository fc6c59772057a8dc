/*
 * Sums the damage the owner takes within a sliding time window and, each time the sum reaches a
 * threshold share of maximum health, shortens the cooldowns of the owner's active skills and roll.
 * Init fixes the threshold and the reduction amount, then looks up active-skill logic and roll
 * logic in maps keyed by the owner's hash code and adds an apply step for each one it finds.
 * OnDamage adds each hit and restarts the window, while Update counts the window down and clears
 * the sum when the window closes. When a hit crosses the threshold, every registered apply step
 * receives the reduction times the whole number of thresholds reached, and then the cooldown
 * starts.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "FightOrFlightPassiveSkillConfig", menuName = "Skills/Passive/FightOrFlightPassiveSkillConfig")]
    public class FightOrFlightPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// The fraction of maximum health that one threshold is worth.
        /// </summary>
        [Unity.Properties.UI.MinMax(0f, 1)]
        [SerializeField]
        private float m_minDamagePercent;
        
        /// <summary>
        /// Seconds the accumulated damage survives after the latest hit; every counted hit resets
        /// the window to this value.
        /// </summary>
        [SerializeField]
        private float m_accumulationMaxTime;
        
        [SerializeField]
        private AttributeFormula m_attributeMultiplier;
        
        public float MinDamagePercent => m_minDamagePercent;

        public float AccumulationMaxTime => m_accumulationMaxTime;

        public AttributeFormula AttributeFormula => m_attributeMultiplier;
        
        public override BaseSkill Create()
        {
            return new FightOrFlightPassiveSkill(this);
        }
    }
    
    public class FightOrFlightPassiveSkill : BasePassiveSkill<FightOrFlightPassiveSkillConfig>
    {
        /// <summary>
        /// Seconds left in the accumulation window; zero means no window is open.
        /// </summary>
        private float m_accumulationTime;
        
        /// <summary>
        /// Damage summed since the window opened, minus the thresholds already consumed.
        /// </summary>
        private float m_damageAccumulation;
        
        private float m_minDamage;
        
        private float m_minDamageFactor;

        private float m_cooldownPercent;
        
        private RollLogic m_rollLogic;
        
        private BaseActiveSkillLogic m_activeSkillsLogic;
        
        /// <summary>
        /// A multicast delegate built in Init from whichever lookups succeed; if neither lookup
        /// succeeds it stays null and the invoke does nothing.
        /// </summary>
        private Action<float> m_applyAction;
        
        private bool IsInAccumulationProcess => m_accumulationTime > 0;
        
        public FightOrFlightPassiveSkill(FightOrFlightPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            Owner.Value.Damageable.DamageEvent += OnDamage;
            
            // The threshold is fixed from maximum health at Init; later changes to maximum health
            // do not move it.
            m_minDamage = Owner.Value.HealthLogic.MaxValue * Config.MinDamagePercent;
            m_minDamageFactor = 1 / m_minDamage;
            m_cooldownPercent = SkillUtils.Calculate(this, Config.AttributeFormula);
            
            // The maps are only checked here, so logic registered for this owner after Init is not
            // picked up.
            if (global::General.DataStructures.Map<int, BaseActiveSkillLogic>.Contains(Owner.Value.GetHashCode()))
            {
                m_activeSkillsLogic = global::General.DataStructures.Map<int, BaseActiveSkillLogic>.Get(Owner.Value.GetHashCode());
                m_applyAction += ApplyActiveSkills;
            }
            
            if (global::General.DataStructures.Map<int, RollLogic>.Contains(Owner.Value.GetHashCode()))
            {
                m_rollLogic = global::General.DataStructures.Map<int, RollLogic>.Get(Owner.Value.GetHashCode());
                m_applyAction += ApplyRoll;
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            Owner.Value.Damageable.DamageEvent -= OnDamage;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (IsInAccumulationProcess == false)
            {
                return;
            }
            
            m_accumulationTime -= deltaTime;
            // The clamp turns a negative overshoot into exactly zero, so the following check sees
            // the window as closed.
            m_accumulationTime = Mathf.Clamp(m_accumulationTime, 0, Config.AccumulationMaxTime);
            
            if (IsInAccumulationProcess)
            {
                return;
            }

            // The window ran out before the next threshold was reached, so the leftover damage is
            // discarded.
            m_damageAccumulation = 0;
        }

        public override bool Execute()
        {
            return false;
        }

        private void OnDamage(float damage, IDamageSource source)
        {
            // During the cooldown, hits are not added to the sum at all.
            if (IsCooldown)
            {
                return;
            }
            
            if (Owner.Value.Damageable.IsDead)
            {
                return;
            }
            
            m_damageAccumulation += damage;
            m_accumulationTime = Config.AccumulationMaxTime;
            
            if (m_damageAccumulation < m_minDamage)
            {
                return;
            }

            // Worked example: maximum health 100 and a percent of 0.2 give a threshold of 20; a
            // sum of 45 gives 2.25, which floors to 2, leaves 45 - 40 = 5 carried over, and
            // applies twice the cooldown reduction.
            float factor = m_damageAccumulation * m_minDamageFactor;
            factor = Mathf.FloorToInt(factor);
            m_damageAccumulation -= m_minDamage * factor;

            float final = m_cooldownPercent * factor;
            
            m_applyAction?.Invoke(final);
            
            // The carried remainder stays until the window closes, because Update keeps counting
            // the window down during the cooldown.
            ResetCooldown();
        }

        private void ApplyActiveSkills(float factor)
        {
            IReadOnlyList<BaseSkill> skills = m_activeSkillsLogic.GetSkills();

            for (int i = 0; i < skills.Count; i++)
            {
                // Every active skill receives the same reduction value.
                skills[i].ReduceCooldown(factor);
            }
        }

        private void ApplyRoll(float factor)
        {
            m_rollLogic.ReduceCooldown(factor);
        }
    }
}
