/*
 * Base for damages that place a status effect, typed by the effect config T and the effect W.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseStatusEffectDamage<T, W> : BaseDamage<BaseStatusEffectDamageConfig<T>>
        where T : BaseStatusEffectConfig where W : BaseStatusEffect
    {
        protected BaseStatusEffectDamage(BaseStatusEffectDamageConfig<T> config) : base(config)
        {
        }

        /// <summary>
        /// Builds a fresh effect from the config and stamps it with the hit source's owner; derived
        /// Apply methods then fill in values such as Duration.
        /// </summary>
        protected virtual W Create(IDamageSource source)
        {
            var effect = Config.EffectConfig.Create() as W;
            effect.Owner = source.Owner;

            return effect;
        }
    }
}
