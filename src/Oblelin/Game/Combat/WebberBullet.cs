/*
 * Projectile that, on impact, plays sounds and a pooled impact effect, then spawns a web damage
 * source at its own position. The sounds depend on what was hit. A character plays its own impact
 * event plus the bullet's character-impact event, and anything else plays the bullet's hit event.
 * The web takes the bullet's owner and masks and gets its own copy of the bullet's damage handler.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class WebberBullet : BaseBullet<WebberBulletConfig>
    {
        public override void Init()
        {
            base.Init();
            // Starts aimed the same way as the transform that launched it.
            transform.rotation = ParentTransform.rotation;
        }

        protected override void Impact(Collider collider)
        {
            var baseChar = collider.GetComponent<BaseCharacterLogic>();
            if (baseChar != null)
            {
                AK.Wwise.Event characterEvent = baseChar.CharacterConfig.ImpactEvent;
                // Each event is posted only if it is valid, so an unset event is skipped.
                if (characterEvent.IsValid()) CombatSounds.PostPlayEvent(characterEvent, gameObject);

                AK.Wwise.Event webberBulletEvent = Config.CharacterImpactEvent;
                if (webberBulletEvent.IsValid()) CombatSounds.PostPlayEvent(webberBulletEvent, gameObject);
            }
            else
            {
                if (Config.HitEvent.IsValid()) CombatSounds.PostPlayEvent(Config.HitEvent, gameObject);
            }

            BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ImpactEffect).Pop().Play(transform.position);

            var webConfig = Config.WebConfig;
            // Makes a new web instance for each impact; WebberWeb destroys itself when its life
            // time runs out.
            var webModel = Instantiate(webConfig.WebModel);
            var damageSource = Config.WebConfig.Create(webModel.gameObject);
            damageSource.DamageDealer = webConfig.DamageDealerConfig.Create(webModel.gameObject);
            damageSource.DamageDealer.DamageHandler = DamageDealer.DamageHandler.Copy();

            damageSource.gameObject.SetActive(true);
            damageSource.Owner = Owner;
            damageSource.LayerMask = LayerMask;
            damageSource.TargetMask = TargetMask;

            damageSource.transform.position = transform.position;
            // The web sits at the impact point but always level, whatever the bullet's rotation.
            damageSource.transform.rotation = Quaternion.identity;

            // Init runs after owner, masks and position are set, and Enable runs after Init.
            damageSource.Init();
            damageSource.Enable();
        }

        public override void Destroy()
        {
            // Bullets are destroyed outright, not returned to a pool.
            Object.Destroy(gameObject);
        }
    }
}
