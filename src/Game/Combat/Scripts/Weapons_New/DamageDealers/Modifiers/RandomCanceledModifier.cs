/*
 * Wraps another damage dealer and lets each call through only with a probability worked out from
 * the config's attribute formula. A cancelled call deals nothing and returns the Check result
 * instead.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Modifiers
{
    public class RandomCanceledModifier : BaseDamageDealerModifier<RandomCanceledModifierConfig>
    {
        public override Result TryDealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            if (!ShouldExecute())
            {
                // A cancelled hit on a valid target still reports the Check outcome, such as
                // SUCCESS, even though no damage was dealt.
                return Check(to, source);
            }
            return base.TryDealTo(to, source, hitPoint, affects);
        }

        public override Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            if (!ShouldExecute())
            {
                return Check(to, source);
            }
            return base.TryDealTo(to, source, hitPoint);
        }

        public override Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint)
        {
            if (!ShouldExecute())
            {
                return Check(to, source);
            }
            return DamageDealer.DealTo(to, source, hitPoint);
        }

        public override Result DealTo(BaseDamageable to, IDamageSource source,
            Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            if (!ShouldExecute())
            {
                return Check(to, source);
            }
            return DamageDealer.DealTo(to, source, hitPoint, affects);
        }

        private bool ShouldExecute()
        {
            // The formula runs on a copy of the handler, so the live DamageHandler keeps its
            // values; the copy goes back to its pool once the probability is read.
            DamageHandler copy = DamageHandler.Copy();
            float probability = copy.ApplyDamageDefault()
                .ApplyAttributeFormula(Config.AttributeFormula)
                .CalculateAttributeFormula();
            DamageHandlerPool.DestroyPush(copy);
            
            // A new roll is made on every call, so each TryDealTo and each direct DealTo is
            // decided on its own.
            return RandomExecuteUtils.ShouldExecute(probability);
        }
    }
}
