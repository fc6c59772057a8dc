/*
 * Places a shield status effect whose hit points scale with the target's maximum health. One
 * handler copy receives the status type, group and target. A second copy derives a durability
 * fraction through the effect's attribute formula, and the first copy then yields the duration.
 * Any shield from the same config and owner is detached before the new one attaches.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class ShieldStatusEffectDamage : BaseStatusEffectDamage<ShieldStatusEffectConfig, ShieldStatusEffect>
    {
        #region Constructors

        public ShieldStatusEffectDamage(ShieldStatusEffectDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var damageable = damageHandler.Damageable;
            var damageSource = damageHandler.DamageSource;
            var effect = Create(damageSource);

            var handler = damageHandler.Copy()
                .ApplyStatusEffectType(Config.EffectConfig.StatusEffectType)
                .ApplyStatusEffectGroupType(Config.EffectConfig.GroupType)
                .ApplyDamageable(damageHandler.Damageable);

            // Copied before ApplyDamage below, so the durability calculation does not carry the
            // duration input.
            var attributeHandler = handler.Copy();
            var value = attributeHandler
                .ApplyDamageDefault()
                .ApplyAttributeFormula(Config.EffectConfig.AttributeFormula)
                .CalculateShieldDurability();

            var duration = handler.ApplyDamage(effect.Duration).CalculateStatusEffectDuration();

            // A durability of 0.2 against max health 500 gives a 100-point shield.
            var delta = value * damageable.HealthLogic.MaxValue;
            effect.ShieldHP = delta;
            effect.Duration = duration;

            if (damageable.ShieldStatusEffects.TryGet(Config.EffectConfig.GetInstanceID(), damageSource.Owner.GetHashCode(),
                    out var currentStatusEffect))
            {
                damageable.Deattach(currentStatusEffect);
            }

            effect.Init();
            damageable.Attach(handler, effect);
            DamageHandlerPool.DestroyPush(handler);
            // Both copies go back to the pool once Attach is done.
            DamageHandlerPool.DestroyPush(attributeHandler);
        }
        #endregion
    }
}
