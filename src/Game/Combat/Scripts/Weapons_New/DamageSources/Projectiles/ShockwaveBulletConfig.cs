/*
 * Defines a ScriptableObject asset that adds a ShockwaveBullet component to a given object and
 * gives it this config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "ShockwaveBulletConfig", menuName = "Weapons/DamageSources/Projectiles/ShockwaveBulletConfig")]
    public class ShockwaveBulletConfig : BulletConfig
    {
        public override BaseDamageSource Create(GameObject gameObject)
        {
            ShockwaveBullet shockwaveBullet = gameObject.AddComponent<ShockwaveBullet>();
            shockwaveBullet.Config = this;
            return shockwaveBullet;
        }
    }
}
