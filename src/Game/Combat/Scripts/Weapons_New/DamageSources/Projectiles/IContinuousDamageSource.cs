/*
 * Write-only BulletModel property for a continuous damage source.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public interface IContinuousDamageSource
    {
        BulletModel BulletModel { set; }
    }
}
