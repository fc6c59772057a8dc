/*
 * Deals damage bounded by a configured min and max, each with its own leveling scale and mode,
 * plus the shared damage type, explosion data and critical flag, on a copied handler that is
 * pooled after Damage.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class RandomDamage : BaseExplosionDamage<RandomDamageConfig>
    {
        #region Constructors

        public RandomDamage(RandomDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var handler = damageHandler.Copy();
            // The argument order is min, min scale, min mode, then max, max scale, max mode.
            handler
                .ApplyDamage(Config.Min, Config.MinLevelingData.Scale, Config.MinLevelingData.Mode, Config.Max, Config.MaxLevelingData.Scale, Config.MaxLevelingData.Mode)
                .ApplyDamageType(Config.DamageType)
                .ApplyExplosionData(Config.ExplosionData)
                .ApplyCritical(Config.HasCriticalDamage)
                .ApplyDamageable(handler.Damageable)
                .CalculateDamage();

            handler.Damageable.Damage(handler);            
            DamageHandlerPool.DestroyPush(handler);
        }

        #endregion
    }
}
