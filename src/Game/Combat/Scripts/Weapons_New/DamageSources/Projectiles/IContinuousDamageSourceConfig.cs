/*
 * Config for continuous damage: a damage cooldown, a bullet model, and factories for the source
 * component and its executor.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public interface IContinuousDamageSourceConfig
    {
        float DamageCooldown { get; }
        BulletModel BulletModel { get; }

        BaseDamageSource Create(GameObject gameObject);
        Weapons.IDamageSourceExecutor CreateExecutor();
    }
}
