/*
 * Asset for the webber's projectile: impact and charge effects, the web to spawn on impact, a hit
 * sound event and an impact effect life time, on top of the inherited bullet settings. Create adds
 * a WebberBullet to the given object and links it to this config. WebberWeapon plays the charge
 * effect, and WebberBullet uses the impact effect, web and sound.
 */
using AK.Wwise;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "WebberBulletConfig", menuName = "Weapons/DamageSources/Projectiles/WebberBulletConfig")]
    public class WebberBulletConfig : ProxyBulletConfig
    {
        [SerializeField]
        private float m_impactEffectLifeTime = 1;

        [SerializeField]
        private SelfManagedVfx m_impactEffect;
        /// <summary>
        /// Played by WebberWeapon at the secondary container when a secondary shot is queued.
        /// </summary>
        [SerializeField]
        private SelfManagedVfx m_chargeVFX;

        /// <summary>
        /// The web spawned where this bullet hits.
        /// </summary>
        [SerializeField]
        private WebConfig m_webConfig;

        [SerializeField]
        private Event m_hitEvent;

        public SelfManagedVfx ImpactEffect => m_impactEffect;
        public float ImpactEffectLifeTime => m_impactEffectLifeTime;
        public WebConfig WebConfig => m_webConfig;
        public SelfManagedVfx ChargeVFX => m_chargeVFX;
        public Event HitEvent => m_hitEvent;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var bullet = gameObject.AddComponent<WebberBullet>();
            bullet.Config = this;
            return bullet;
        }
    }
}
