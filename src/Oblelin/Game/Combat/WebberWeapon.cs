/*
 * Ranged creature weapon whose primary shot does nothing and whose secondary shot fires a web
 * bullet. Queuing the secondary plays the charge effect at the secondary container. When the shot
 * fires, SecondaryShoot spawns a bullet from the skill config and gives it a fresh damage dealer,
 * the owner's handler and the weapon's target mask. It then launches the bullet from that
 * container.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class WebberWeapon : CreatureShootableWeapon<WebberWeaponConfig>
    {
        public WebberWeapon(WebberWeaponConfig config) : base(config)
        {
        }

        /// <summary>
        /// Left empty, so a primary shot deals no damage and spawns nothing.
        /// </summary>
        protected override void PrimaryShoot()
        {

        }

        protected override void EnqueueSecondary()
        {
            base.EnqueueSecondary();

            BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.SkillBulletConfig.ChargeVFX).Pop().Play(Containers[AIWeaponLogic.SECONDARY_CONTAINER_ID]);
        }

        protected override void SecondaryShoot()
        {
            var bulletConfig = Config.SkillBulletConfig;
            GameObject bullet = GameObject.Instantiate(bulletConfig.Model).gameObject;
            var damageSource = bulletConfig.Create(bullet);
            damageSource.DamageDealer = Config.SkillDamageDealerConfig.Create(bullet);
            damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            damageSource.Owner = Owner;
            // The bullet uses its own configured layer mask, not the weapon's LayerMask.
            damageSource.LayerMask = Config.SkilLBulletLayerMask;
            damageSource.TargetMask = TargetMask;
            damageSource.ParentTransform = Containers[AIWeaponLogic.SECONDARY_CONTAINER_ID];

            // Activated before Init and Enable.
            damageSource.gameObject.SetActive(true);

            damageSource.Init();
            damageSource.Enable();

            // Rotation is set again after Init, to match the container's rotation at launch.
            bullet.transform.rotation = damageSource.ParentTransform.rotation;
        }

        public override void Disable()
        {
            base.Disable();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
