/*
 * Deals damage between min and max bounds chosen per level. The config picks the band that matches
 * the handler's level, and that band's bounds and leveling data go into ApplyDamage ahead of the
 * shared damage type, explosion data and critical flag.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class PiecewiseRandomDamage : BaseExplosionDamage<PiecewiseRandomDamageConfig>
    {
        #region Constructors

        public PiecewiseRandomDamage(PiecewiseRandomDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var handler = damageHandler.Copy();
            // With bands at levels 1, 5 and 10, a handler at level 7 gets the level-5 band.
            var data = Config.GetData(handler.Level);
            handler
                .ApplyDamage(data.Min, data.MinLevelingData.Scale, data.MinLevelingData.Mode, data.Max, data.MaxLevelingData.Scale, data.MaxLevelingData.Mode)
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
