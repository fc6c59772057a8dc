/*
 * Applies a disallow status effect. It creates the effect for the hit source's owner and derives
 * its duration from the effect's base duration, status type, group and target. Any effect already
 * placed by the same config and owner is detached, then the new one is initialized and attached.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class DisallowStatusEffectDamage : BaseStatusEffectDamage<DisallowStatusEffectConfig, DisallowStatusEffect>
    {
        #region Constructors

        public DisallowStatusEffectDamage(DisallowStatusEffectDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var damageable = damageHandler.Damageable;
            var damageSource = damageHandler.DamageSource;
            var effect = Create(damageSource);

            var handler = damageHandler.Copy();
            var duration = handler.ApplyDamage(effect.Duration)
                .ApplyStatusEffectType(Config.EffectConfig.StatusEffectType)
                .ApplyStatusEffectGroupType(Config.EffectConfig.GroupType)
                .ApplyDamageable(damageHandler.Damageable)
                .CalculateStatusEffectDuration();

            effect.Duration = duration;

            // The lookup key is the config's instance ID plus the owner's hash code; if TryGet
            // fails, there is nothing to replace.
            if (damageable.DisallowStatusEffects.TryGet(Config.EffectConfig.GetInstanceID(), damageSource.Owner.GetHashCode(),
                    out var currentStatusEffect))
            {
                damageable.Deattach(currentStatusEffect);
            }

            effect.Init();
            damageable.Attach(handler, effect);
            // The handler copy goes back to the pool only after Attach has used it.
            DamageHandlerPool.DestroyPush(handler);
        }
        #endregion
    }
}
