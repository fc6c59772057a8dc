/*
 * Bullet config asset whose only addition is to hand out a TravelTriggerBulletExecutor built
 * around this config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "TravelTriggerBulletConfig",
        menuName = "Weapons/DamageSources/Projectiles/TravelTriggerBulletConfig")]
    public class TravelTriggerBulletConfig : BulletV2Config
    {
        public override Weapons.IDamageSourceExecutor CreateExecutor() => new TravelTriggerBulletExecutor(this);
    }
}
