/*
 * Config asset for lasers. It adds a sweep radius and optional impact and enable effects to the
 * continuous source settings, and adds a Laser component bound to itself when a source is created.
 */
using UnityEngine;

using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "LaserConfig", menuName = "Weapons/DamageSources/Projectiles/LaserConfig")]
    public class LaserConfig : ContinuousDamageSourceConfig<LaserModel>
    {
        /// <summary>
        /// Min keeps the radius above zero; Laser uses it for both its overlap and its sphere cast.
        /// </summary>
        [Min(0.01f)]
        [SerializeField]
        private float m_collisionRadius = 0.01f;
        [SerializeField] private UserManagedVfxNullable m_impactVfx;
        [SerializeField] private UserManagedVfxNullable m_enableVfx;

        public float CollisionRadius => m_collisionRadius;
        public UserManagedVfxNullable ImpactVfx => m_impactVfx;
        public UserManagedVfxNullable EnableVfx => m_enableVfx;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var laser = gameObject.AddComponent<Laser>();
            laser.Config = this;
            return laser;
        }

        /// <summary>
        /// Same executor type that the base continuous config creates.
        /// </summary>
        public override IDamageSourceExecutor CreateExecutor()
        {
            return new ContinuousExecutor(this);
        }
    }
}
