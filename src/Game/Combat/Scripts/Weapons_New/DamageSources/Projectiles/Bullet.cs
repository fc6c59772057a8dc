/*
 * Adds presentation to the base bullet's movement and damage. On Enable it plays the shoot sound
 * and a muzzle effect, and on each impact it picks sounds and effects by what was struck. Enable
 * skips its presentation while the ENABLE VFX lock applies to this bullet.
 */
using Oblelin.Game.AI;
using Oblelin.Game.General;
using Oblelin.Game.Sound;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   public class Bullet : BaseBullet<BulletConfig> {
      public override void Init() {
         base.Init();
      }

      public override void Enable() {
         base.Enable();
         bool active = BaseLock<VfxLock, VfxFilter>.IsNotLocked(VfxFilter.ENABLE, this);

         if (active && Config.ShootEvent.IsValid()) {
            CombatSounds.PostPlayEvent(Config.ShootEvent, gameObject);
         }

         if (active && Config.EnableEffect) {
            // The effect is parented to the muzzle so it follows the weapon, and it is destroyed
            // after EnableEffectLifeTime.
            VisualEffect vfx = Instantiate(Config.EnableEffect, ParentTransform.position, ParentTransform.rotation, ParentTransform);
            vfx.Play();
            Destroy(vfx.gameObject, Config.EnableEffectLifeTime);
         }
      }

      protected override void Impact(Collider collider) {
         bool damageableCharacter = false;

         // A collider counts as a character only if it maps to a damageable that in turn maps to
         // character logic. Then the character's impact effect and sound play, followed by the
         // bullet's own character impact sound.
         if (Map<Collider, BaseDamageable>.TryGetValue(collider, out BaseDamageable damageable)
            && Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(damageable, out BaseCharacterLogic character)) {
            damageableCharacter = true;
            VisualEffect vfxAsset = character.CharacterConfig.ImpactVFX;

            if (vfxAsset != null) {
               VisualEffect vfx = Instantiate(vfxAsset, transform.position, transform.rotation);
               Destroy(vfx.gameObject, Config.ImpactEffectLifeTime);
            }

            AK.Wwise.Event characterImpactEvent = character.CharacterConfig.ImpactEvent;

            if (characterImpactEvent.IsValid()) {
               CombatSounds.PostPlayEvent(characterImpactEvent, gameObject);
            }

            AK.Wwise.Event bulletImpactEvent = Config.CharacterImpactEvent;

            if (bulletImpactEvent.IsValid()) {
               CombatSounds.PostPlayEvent(bulletImpactEvent, gameObject);
            }
         } else {
            // Other surfaces look up a sound by collider tag and set its Wwise switch before
            // posting its event. The generic HitEvent plays only when no tag matches.
            if (Config.Impacts.TryGetValue(collider.tag, out WwiseTagSound tSound)) {
               tSound.Switch.SetValue(gameObject);
               CombatSounds.PostPlayEvent(tSound.Event, gameObject);
            } else if (Config.HitEvent.IsValid()) {
               CombatSounds.PostPlayEvent(Config.HitEvent, gameObject);
            }
         }

         // The bullet's impact effect plays on every hit; when decals are enabled, the decal is
         // shown only on non-character surfaces.
         if (Config.ImpactVFX) {
            Transform trans = transform;
            VFXPlayer vfxPlayer = Instantiate(Config.ImpactVFX, trans.position, trans.rotation);
            vfxPlayer.Play();
            Destroy(vfxPlayer.gameObject, Config.ImpactEffectLifeTime);

            if (Config.HasDecal) {
               vfxPlayer.SetDecal(!damageableCharacter);
            }
         }
      }

      public override void Destroy() {
         base.Destroy();
      }
   }
}
