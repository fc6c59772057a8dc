/*
 * Base for mine damage sources, typed to MineConfig and the plain explosive model.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public abstract class BaseMine<T> : ThrowableExplosiveDamageSource<T> where T : MineConfig
    {
    }
}
