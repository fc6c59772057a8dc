/*
 * Places a trigger status effect at the incoming handler's hit point. Unlike the other
 * status-effect damages, it computes no duration and detaches no existing effect; it only stamps
 * the hit point, initializes the effect and attaches it.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class TriggerStatusEffectDamage : BaseStatusEffectDamage<TriggerStatusEffectConfig, TriggerStatusEffect>
    {
        #region Constructors

        public TriggerStatusEffectDamage(TriggerStatusEffectDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var damageable = damageHandler.Damageable;
            var damageSource = damageHandler.DamageSource;
            var hitPoint = damageHandler.HitPoint;

            var handler = damageHandler.Copy();
            var effect = Create(damageSource);
            // The hit point is set before Init and Attach run.
            effect.HitPoint = hitPoint;

            effect.Init();
            damageable.Attach(handler, effect);
            DamageHandlerPool.DestroyPush(handler);
        }
        #endregion
    }
}
