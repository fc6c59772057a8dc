/*
 * Raises damage as the source's owner loses health, using a curve over the missing fraction of
 * health; sources with no owner are left unscaled.
 */
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class HealthDamageMultiplierAffect : BaseDamageAffect
    {
        public delegate float NormalizedHealthGetter();

        [SerializeField] AnimationCurve m_damageCurve;

        private NormalizedHealthGetter m_healthGetter;

        public override void Affect(DamageHandler damageHandler)
        {
            if (damageHandler.DamageSource.Owner.IsNull())
            {
                return;
            }

            var owner = damageHandler.DamageSource.Owner.Value;
            
            CombatStatsComponent stats = owner.CombatStats;
            CombatStatsDataProvider statsW = new CombatStatsDataProvider(stats);

            // This divides current health by max HP from the combat stats; for example, 25 of 100
            // gives 0.25, so the curve samples 0.75, and a curve value of 0.5 there makes the
            // multiplier 1.5.
            float normalizedHealth = owner.Damageable.Health / statsW.GetHP();
            
            var multiplier = m_damageCurve.Evaluate(1f - normalizedHealth);

            damageHandler.ApplyDamageMultiplier(1f + multiplier);
        }

        public override BaseDamageAffect GetCopy()
        {
            return new HealthDamageMultiplierAffect()
            {
                m_damageCurve = m_damageCurve
            };
        }
    }
}
