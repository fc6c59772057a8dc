/*
 * Asset for the webber's ranged weapon. It adds the skill bullet config, its damage dealer config
 * and the skill bullet's layer mask to the inherited shootable settings. Create returns a
 * WebberWeapon, which reads them in SecondaryShoot.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "WebberWeaponConfig", menuName = "Weapons/Creatures/WebberWeaponConfig")]
    public class WebberWeaponConfig : ShootableWeaponConfig<ShootableWeaponModel>
    {
        [SerializeField]
        private WebberBulletConfig m_skillBulletConfig;
        [SerializeField]
        private BaseDamageDealerConfig m_skillDamageDealerConfig;
        /// <summary>
        /// Replaces the weapon's LayerMask, for skill bullets only.
        /// </summary>
        [SerializeField]
        private LayerMask m_skillBulletLayerMask;

        public WebberBulletConfig SkillBulletConfig => m_skillBulletConfig;
        public BaseDamageDealerConfig SkillDamageDealerConfig => m_skillDamageDealerConfig;
        public LayerMask SkilLBulletLayerMask => m_skillBulletLayerMask;

        public override BaseWeapon Create()
        {
            return new WebberWeapon(this);
        }
    }
}
