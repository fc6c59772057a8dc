/*
 * Asset holding every setting of the worm weapon: executor configs and damage dealer configs for
 * fireball, melee and laser, plus the rate, lifetime and prefab of the laser's fire controller.
 * WormAnomalyWeapon reads it during Init and again each time the laser turns on.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "WormAnomalyWeaponConfig", menuName = "Weapons/Creatures/WormAnomalyWeaponConfig")]
    public class WormAnomalyWeaponConfig : BaseWeaponConfig
    {
        [SerializeField] private BulletV2Config      m_fireballConfig;
        [SerializeField] private WormMeleeConfig     m_meleeConfig;
        [SerializeField] private BaseDamageDealerConfig m_fireballDamageDealerConfig;
        [SerializeField] private BaseDamageDealerConfig m_meleeDamageDealerConfig;
        [SerializeField] private LaserConfig         m_laserConfig;
        [SerializeField] private BaseDamageDealerConfig m_laserDamageDealerConfig;
        /// <summary>
        /// Copied to each fire controller's DamageRate when the laser turns on.
        /// </summary>
        [SerializeField] private float                  m_fireDamageRate;
        /// <summary>
        /// Copied to each fire controller's FireLifeTime when the laser turns on.
        /// </summary>
        [SerializeField] private float                  m_fireLifetime;
        [SerializeField] private BaseDamageDealerConfig m_fireDamageDealerConfig;

        /// <summary>
        /// Prefab used as the pool key; the weapon pops a new instance from its pool on every laser
        /// start.
        /// </summary>
        [SerializeField, Required] private WormAnomalyFireController m_fireController;
    
        public BulletV2Config         FireballConfig          => m_fireballConfig;
        public BaseDamageDealerConfig FireballDamageDealerConfig => m_fireballDamageDealerConfig;
        public WormMeleeConfig        MeleeConfig             => m_meleeConfig;
        public BaseDamageDealerConfig MeleeDamageDealerConfig    => m_meleeDamageDealerConfig;
        public LaserConfig            LaserConfig              => m_laserConfig;
        public BaseDamageDealerConfig LaserDamageDealerConfig     => m_laserDamageDealerConfig;
        public float                  FireDamageRate               => m_fireDamageRate;
        public float                  FireLifetime                 => m_fireLifetime;
        public BaseDamageDealerConfig FireDamageDealerConfig       => m_fireDamageDealerConfig;

        public WormAnomalyFireController FireController => m_fireController;
        
        /// <summary>
        /// Each call builds a new weapon bound to this same asset.
        /// </summary>
        public override BaseWeapon Create() => new WormAnomalyWeapon(this);
    }
}
