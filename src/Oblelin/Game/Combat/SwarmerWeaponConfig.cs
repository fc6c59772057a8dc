/*
 * Inspector-set asset for the swarmer weapon. It groups the bite and tail damage-source configs,
 * the tail model and its damage dealer, the ray's dealer and executor config, and the left and
 * right tail effects. Create builds a SwarmerWeapon, whose Init reads these to spawn models and
 * wire damage sources. The bite's dealer comes from the inherited DamageDealerConfig, not from a
 * field here.
 */
using AK.Wwise;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "SwarmerWeaponConfig", menuName = "Weapons/Creatures/SwarmerWeaponConfig")]
    public class SwarmerWeaponConfig : MeleeWeaponConfig<MeleeWeaponModel>
    {
        [SerializeField]
        private SwarmerBiteConfig m_biteConfig;

        [SerializeField]
        private SwarmerTailConfig m_tailConfig;
        /// <summary>
        /// Spawned under the secondary container as an object separate from the main model; it must
        /// carry a SwarmerTail for TailConfig.Create to find.
        /// </summary>
        [SerializeField]
        private MeleeWeaponModel m_tailModel;
        [SerializeField]
        private BaseDamageDealerConfig m_tailDealerConfig;

        [SerializeField]
        private BaseDamageDealerConfig m_rayDamageConfig;
        [SerializeField]
        private CreatureRayConfig m_electricRayConfig;

        /// <summary>
        /// SwarmerWeapon picks left or right from the animator's left-attack flag.
        /// </summary>
        [SerializeField]
        private SelfManagedVfx m_leftTailVFX;
        [SerializeField]
        private SelfManagedVfx m_rightTailVFX;

        public SwarmerBiteConfig BiteConfig => m_biteConfig;
        public SwarmerTailConfig TailConfig => m_tailConfig;
        public MeleeWeaponModel TailModel => m_tailModel;
        public BaseDamageDealerConfig TailDamageDealerConfig => m_tailDealerConfig;
        public BaseDamageDealerConfig RayDamageConfig => m_rayDamageConfig;
        public CreatureRayConfig ElectricRayConfig => m_electricRayConfig;
        public SelfManagedVfx LeftTailVFX => m_leftTailVFX;
        public SelfManagedVfx RightTailVFX => m_rightTailVFX;

        public override BaseWeapon Create()
        {
            return new SwarmerWeapon(this);
        }
    }
}
