/*
 * Health pool with healing, damage that reports its overflow, and per-frame regeneration that
 * gains a bonus once a resettable cooldown has run out.
 */
using System;
using Oblelin.Engine;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    [Serializable]
    public class HealthLimiterLogic : BaseLimiterLogic
    {
        [SerializeField] float m_regBoostBonus;
        float m_boostCooldown;

        public float RegBoostBonus
        {
            get => m_regBoostBonus;
            set => m_regBoostBonus = Mathf.Clamp(value, 0, float.MaxValue);
        }

        public virtual void ResetRegBoostCooldown(float cooldown)
        {
            m_boostCooldown = cooldown;
        }
        
        public float HealByValue(float healValue)
        {
            var prev = Value;

            var result = healValue + Value;
            result = Mathf.Clamp(result, 0, MaxValue);
            Value = result;

            return Value - prev;
        }

        /// <summary>
        /// Damage is clamped to current health and the excess is returned: 50 damage at 30 health
        /// leaves 0 and returns 20, while negative damage leaves health unchanged.
        /// </summary>
        public float TakeDamage(float damage)
        {
            var prev = Value;

            var result = Mathf.Clamp(damage, 0, prev);
            Value = prev - result;

            return damage - result;
        }

        public override void Update(float deltaTime)
        {
            // The cooldown keeps counting below zero, so the boost stays on until
            // ResetRegBoostCooldown sets a positive cooldown again.
            m_boostCooldown -= deltaTime;
            var regen = m_boostCooldown <= 0 ? Regeneration + RegBoostBonus : Regeneration;
            
            var result = Value + regen * deltaTime;
            Value = Mathf.Clamp(result, 0, MaxValue);
        }
    }
}
