/*
 * Asset holding tuning values, effects and sound events for an acid rain attack, and acting as the
 * factory for its damage area. Create adds an AcidRain component to the given object and points it
 * back at this config. AcidRain then reads its lifetime, damage rate, rain effect and start sound
 * from here.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "AcidRainConfig", menuName = "Weapons/DamageSources/Projectiles/AcidRainConfig", order = 0)]
    public class AcidRainConfig : BaseDamageSourceConfig
    {
        [SerializeField] private AcidRainModel m_acidRainModel;
        public AcidRainModel AcidRainModel => m_acidRainModel;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        /// <summary>
        /// Exposed as StartDelay; AcidRain itself waits on RainStartDelay instead.
        /// </summary>
        [SerializeField] private float m_startDelay = 1f;
        public float LifeTime => m_lifeTime;
        /// <summary>
        /// Seconds an AcidRain lives before destroying itself.
        /// </summary>
        [SerializeField] private float m_lifeTime = 5f;
        public float DamageRate => m_damageRate;
        /// <summary>
        /// Seconds between damage ticks over every collider inside the area.
        /// </summary>
        [SerializeField] private float m_damageRate = 0.5f;
        [SerializeField] private CreatureActionType m_actionType;
        public CreatureActionType ActionType => m_actionType;
        public float StartDelay => m_startDelay;

        [SerializeField] private AcidRainProjectile m_acidRainProjectile;

        public AcidRainProjectile AcidRainProjectile => m_acidRainProjectile;
        /// <summary>
        /// Defaults to 50 units straight up.
        /// </summary>
        [SerializeField] private Vector3 m_acidRainProjectileOffset = new Vector3(0, 50, 0);
        public Vector3 AcidRainProjectileOffset => m_acidRainProjectileOffset;
        [SerializeField] private SelfManagedVfx m_chargeVFX;
        public SelfManagedVfx ChargeVFX => m_chargeVFX;
        [SerializeField] private UserManagedVfx m_aoeVFX;
        public UserManagedVfx AoeVFX => m_aoeVFX;
        [SerializeField] private UserManagedVfx m_rainVFX;
        public UserManagedVfx RainVFX => m_rainVFX;

        [SerializeField] private float m_projectileLifeTime = 0.5f;
        public float ProjectileLifeTime => m_projectileLifeTime;
        
        [SerializeField] private AK.Wwise.Event m_explosionEvent;
        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;
        [SerializeField] private AK.Wwise.Event m_rainStopEvent;
        public AK.Wwise.Event RainStopEvent => m_rainStopEvent;
        [SerializeField] private AK.Wwise.Event m_rainStartEvent;
        public AK.Wwise.Event RainStartEvent => m_rainStartEvent;
        /// <summary>
        /// Seconds AcidRain waits after Init before posting RainStartEvent.
        /// </summary>
        [SerializeField] private float m_rainStartDelay;
        public float RainStartDelay => m_rainStartDelay;
        
        public override BaseDamageSource Create(GameObject gameObject)
        {
            // A new component is added on every call, so calling this twice on one object gives it
            // two rain areas.
            var acidRain = gameObject.AddComponent<AcidRain>();
            acidRain.Config = this;
            return acidRain;
        }
    }
}
