/*
 * A ScriptableObject asset, created from Unity's asset menu, that holds every config
 * BerserkerWeapon reads. For each attack there is a damage-source config plus one or more
 * damage-dealer configs for the normal and rage variants, along with the layer mask rocks collide
 * against. Serialized private fields are exposed through read-only properties. Create binds a new
 * BerserkerWeapon to this asset.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "BerserkerWeaponConfig", menuName = "Weapons/Creatures/BerserkerWeaponConfig")]
    public class BerserkerWeaponConfig : BaseWeaponConfig
    {
        /// <summary>
        /// Stomp dealers are typed as area-of-effect dealer configs, while the other attacks take
        /// the base dealer config type.
        /// </summary>
        [SerializeField] private  AOEDamageDealerConfig              m_stompDamageDealerConfig;
        [SerializeField] private  AOEDamageDealerConfig              m_rageStompDamageDealerConfig;
        [SerializeField] private  BerserkerStompDamageSourceConfig   m_stompDamageSourceConfig;
        
        [SerializeField] private  BaseDamageDealerConfig             m_roarDamageDealerConfig;
        /// <summary>
        /// Roar has two rage dealers, one for friendly targets and one for enemy targets. Init
        /// assigns each to its own slot on the roar source.
        /// </summary>
        [SerializeField] private  BaseDamageDealerConfig             m_rageFriendlyRoarDamageDealerConfig;
        [SerializeField] private  BaseDamageDealerConfig             m_rageEnemyRoarDamageDealerConfig;
        [SerializeField] private  BerserkerRoarDamageSourceConfig    m_roarDamageSourceConfig;
        
        [SerializeField] private  BaseDamageDealerConfig             m_headbuttDamageDealerConfig;
        [SerializeField] private  BaseDamageDealerConfig             m_rageHeadbuttDamageDealerConfig;
        [SerializeField] private  BerserkerHeadbuttDamageSourceConfig m_headbuttDamageSourceConfig;
        

        /// <summary>
        /// Unlike the other source configs, this one is instantiated once per throw, not once in
        /// Init.
        /// </summary>
        [SerializeField] private BerserkerRockDamageSourceConfig     m_rockDamageSourceConfig;
        [SerializeField] private BaseDamageDealerConfig              m_rockDamageDealerConfig;
        /// <summary>
        /// Given to each rock as its LayerMask in place of the weapon's own mask.
        /// </summary>
        [SerializeField] private LayerMask                           m_rockImpactLayerMask;
        public AOEDamageDealerConfig              RageStompDamageDealerConfig      => m_rageStompDamageDealerConfig;
        public AOEDamageDealerConfig              StompDamageDealerConfig          => m_stompDamageDealerConfig;
        public BerserkerStompDamageSourceConfig   StompDamageSourceConfig          => m_stompDamageSourceConfig;
        
        public BaseDamageDealerConfig             RoarDamageDealerConfig           => m_roarDamageDealerConfig;
        public BaseDamageDealerConfig             RageFriendlyRoarDamageDealerConfig => m_rageFriendlyRoarDamageDealerConfig;
        public BaseDamageDealerConfig             RageEnemyRoarDamageDealerConfig  => m_rageEnemyRoarDamageDealerConfig;
        public BerserkerRoarDamageSourceConfig    RoarDamageSourceConfig           => m_roarDamageSourceConfig;     
        /// <summary>
        /// Returns the same field as RoarDamageSourceConfig.
        /// </summary>
        public BerserkerRoarDamageSourceConfig    RoarDamageSourceConfig1          => m_roarDamageSourceConfig;     
        
        public BaseDamageDealerConfig             HeadbuttDamageDealerConfig       => m_headbuttDamageDealerConfig;
        public BaseDamageDealerConfig             RageHeadbuttDamageDealerConfig   => m_rageHeadbuttDamageDealerConfig;
        public BerserkerHeadbuttDamageSourceConfig HeadbuttDamageSourceConfig      => m_headbuttDamageSourceConfig;     
        
        public BerserkerRockDamageSourceConfig    RockDamageSourceConfig           => m_rockDamageSourceConfig;
        public BaseDamageDealerConfig             RockDamageDealerConfig           => m_rockDamageDealerConfig;
        public LayerMask                          RockImpactLayerMask              => m_rockImpactLayerMask;
        /// <summary>
        /// Each call returns a new weapon instance that reads this asset as its config.
        /// </summary>
        public override BaseWeapon Create()                   => new BerserkerWeapon(this);
    }
}
