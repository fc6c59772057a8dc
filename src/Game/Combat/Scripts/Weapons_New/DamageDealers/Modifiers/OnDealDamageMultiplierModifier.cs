/*
 * Wraps another damage dealer. Before each deal it forwards, it sets that dealer's damage
 * multiplier from a curve, sampled at the number of deals that have passed so far.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Modifiers
{
    public class OnDealDamageMultiplierModifier : BaseDamageDealerModifier<OnDealDamageMultiplierModifierConfig>
    {
        /// <summary>
        /// The sample point is DealToCount divided by MaxDealToCount minus one: with a max of 5,
        /// successive calls sample 0, 0.25, 0.5, 0.75 and 1, and a max of 1 keeps the divisor at 1.
        /// The counter is read before it is incremented.
        /// </summary>
        private void UpdateDamageDealer()
        {
            float maxDealToCount = Config.MaxDealToCount;
            if (maxDealToCount > 1)
            {
                maxDealToCount -= 1;
            }
            float percentage =  DealToCount / maxDealToCount;
            DamageDealer.DamageHandler.ApplyDamageMultiplier(Config.MultiplierFactorCurve.Evaluate(percentage));
            DealToCount++;
        }
        
        public override Result TryDealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            // Only a target that passes Check advances the counter; the wrapped TryDealTo runs
            // either way.
            if (Check(to, source) == Result.SUCCESS)
            {
                UpdateDamageDealer();
            }

            return DamageDealer.TryDealTo(to, source, hitPoint, affects);
        }

        public override Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            if (Check(to, source) == Result.SUCCESS)
            {
                UpdateDamageDealer();
            }
                
            return DamageDealer.TryDealTo(to, source, hitPoint);
        }

        public override Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            // DealTo skips the check, so every direct call advances the counter.
            UpdateDamageDealer();
            return DamageDealer.DealTo(to, source, hitPoint);
        }

        public override Result DealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            UpdateDamageDealer();
            return DamageDealer.DealTo(to, source, hitPoint, affects);
        }
    }
}
