/*
 * Deals damage from a level formula: starting from default damage on a copied handler, it applies
 * the config's formula plus the shared damage type, explosion data and critical flag, calculates
 * the amount and damages the target.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class LevelDamage : BaseExplosionDamage<LevelDamageConfig>
    {
        #region Constructors

        public LevelDamage(LevelDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            // Changes go onto a copy rather than the handler passed in.
            var handler = damageHandler.Copy();
            handler
                .ApplyDamageDefault()
                .ApplyLevelFormula(Config.LevelFormula)
                .ApplyDamageType(Config.DamageType)
                .ApplyExplosionData(Config.ExplosionData)
                .ApplyCritical(Config.HasCriticalDamage)
                .ApplyDamageable(handler.Damageable)
                .CalculateDamage();
            
            handler.Damageable.Damage(handler);
        }
        #endregion
    }
}
