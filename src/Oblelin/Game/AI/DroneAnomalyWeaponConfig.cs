/*
 * Serialized settings asset for the drone weapon. It holds the bullet, phase-two bullet and ray
 * executor configs with their damage dealers, plus the guided-cube settings and timing ranges.
 * These are exposed through read-only properties, and Create builds the weapon from them.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;
using System;
using Oblelin.Engine;
using Game.Combat;
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI {

    [CreateAssetMenu(fileName = "DroneAnomalyWeaponConfig", menuName = "Weapons/Creatures/DroneAnomalyWeaponConfig", order = 0)]
    public class DroneAnomalyWeaponConfig : BaseWeaponConfig {
        [SerializeField]
        private BulletV2Config m_rayConfig;

        [SerializeField]
        private BaseDamageDealerConfig m_rayDamageDealerConfig;

        [SerializeField]
        private BulletV2Config m_bulletConfig;

        [SerializeField]
        private BulletV2Config m_phase2BulletConfig;

        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;


        /// <summary>
        /// Adds the guided-cube step ahead of the secondary ray.
        /// </summary>
        [SerializeField]
        private bool m_miniboss;

        [SerializeField]
        private DroneAnomalyGuidedBulletConfig m_guidedBulletConfig;

        [SerializeField]
        private BaseDamageDealerConfig m_guidedBulletDamageDealerConfig;

        [SerializeField]
        private RangeFloat m_primaryBulletRandomAngle;

        /// <summary>
        /// Extra cubes fired in phase two, after one cube per launcher.
        /// </summary>
        [SerializeField]
        private int m_phase2AdditionalCubes = 2;

        /// <summary>
        /// Range for the delay between cube launches, 0.05 to 0.1 by default, read by the weapon as
        /// a WaitForSeconds duration.
        /// </summary>
        [SerializeField]
        private RangeFloat m_cubeDelay = new RangeFloat(0.05f, 0.1f);


        public BulletV2Config BulletConfig                  => m_bulletConfig;

        public BulletV2Config Phase2BulletConfig            => m_phase2BulletConfig;

        public BaseDamageDealerConfig DamageDealerConfig    => m_damageDealerConfig;

        public BulletV2Config RayConfig                     => m_rayConfig;

        public BaseDamageDealerConfig RayDamageDealerConfig => m_rayDamageDealerConfig;

        public DroneAnomalyGuidedBulletConfig GuidedBulletConfig  => m_guidedBulletConfig;

        public BaseDamageDealerConfig GuidedBulletDamageDealerConfig  => m_guidedBulletDamageDealerConfig;

        public bool Miniboss                                => m_miniboss;

        /// <summary>
        /// Evaluated on every access rather than cached, so each shot reads the range afresh;
        /// CubeDelay works the same way for each cube wait.
        /// </summary>
        public float PrimaryBulletRandomAngle               => m_primaryBulletRandomAngle.Random;

        public int Phase2AdditionalCubes                    => m_phase2AdditionalCubes;

        public float CubeDelay                              => m_cubeDelay.Random;

        /// <summary>
        /// Each call builds a new weapon bound to this asset.
        /// </summary>
        public override BaseWeapon Create() {
            return new DroneAnomalyWeapon(this);
        }
    }
}
