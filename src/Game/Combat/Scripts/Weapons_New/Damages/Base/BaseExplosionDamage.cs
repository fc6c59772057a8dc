/*
 * Abstract base for damages whose config carries a damage type, explosion data and a critical
 * flag.
 */
namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseExplosionDamage<T> : BaseDamage<T> where T : BaseExplosionDamageConfig
    {
        protected BaseExplosionDamage(T config) : base(config)
        {
        }
    }
}
