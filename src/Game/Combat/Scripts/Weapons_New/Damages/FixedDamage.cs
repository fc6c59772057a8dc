/*
 * Deals a configured flat damage amount with the config's leveling scale and mode, plus the shared
 * damage type, explosion data and critical flag, on a copied handler.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class FixedDamage : BaseExplosionDamage<FixedDamageConfig>
    {
        #region Constructors

        public FixedDamage(FixedDamageConfig config) : base(config)
        {
        }

        #endregion Constructors

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var handler = damageHandler.Copy();
            // ApplyDamage receives the base damage with its leveling scale and mode, and
            // CalculateDamage comes last, after every input is set.
            handler
                .ApplyDamage(Config.Damage, Config.LevelingData.Scale, Config.LevelingData.Mode)
                .ApplyDamageType(Config.DamageType)
                .ApplyExplosionData(Config.ExplosionData)
                .ApplyCritical(Config.HasCriticalDamage)
                .ApplyDamageable(handler.Damageable)
                .CalculateDamage();

            handler.Damageable.Damage(handler);
            // Returned to the pool only after Damage has used it.
            DamageHandlerPool.DestroyPush(handler);
        }

        #endregion Methods
    }
}
