/*
 * Places a type status effect on the target. Its duration comes from the effect's base duration
 * through the status type, group and target. Any effect from the same config and owner is
 * detached, and the new one is initialized and attached before the handler copy is pooled.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class TypeStatusEffectDamage : BaseStatusEffectDamage<TypeStatusEffectConfig, TypeStatusEffect>
    {
        #region Constructors

        public TypeStatusEffectDamage(TypeStatusEffectDamageConfig config) : base(config)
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
            // The effect's starting Duration is read here, and the computed value then replaces
            // it.
            var duration = handler.ApplyDamage(effect.Duration)
                .ApplyStatusEffectType(Config.EffectConfig.StatusEffectType)
                .ApplyStatusEffectGroupType(Config.EffectConfig.GroupType)
                .ApplyDamageable(damageHandler.Damageable)
                .CalculateStatusEffectDuration();

            effect.Duration = duration;

            // The key is the config instance ID plus the owner hash, so an effect from this config
            // placed by another owner stays attached.
            if (damageable.TypeStatusEffects.TryGet(Config.EffectConfig.GetInstanceID(), damageSource.Owner.GetHashCode(),
                    out var currentStatusEffect))
            {
                damageable.Deattach(currentStatusEffect);
            }

            effect.Init();
            damageable.Attach(handler, effect);
            DamageHandlerPool.DestroyPush(handler);
        }
        #endregion
    }
}
