/*
 * Asset describing the web left behind by a webber bullet: its life time, the slowed effect
 * spawned on targets it hits, the web model prefab, a search radius and the damage dealer config.
 * Create adds a WebberWeb component to a given object and links it to this config.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "WebConfig", menuName = "Weapons/DamageSources/Projectiles/WebConfig")]
    public class WebConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// Seconds the web lives; also how long each slowed effect stays on a target.
        /// </summary>
        [SerializeField]
        private float m_lifeTime = 3;
        [SerializeField]
        private VisualEffect m_slowedEffect;
        [SerializeField]
        private WebModel m_webModel;
        /// <summary>
        /// The inspector keeps this at zero or above.
        /// </summary>
        [SerializeField]
        [Min(0)]
        private float m_searchRadius = 1;
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;

        public float LifeTime => m_lifeTime;
        public VisualEffect SlowedEffect => m_slowedEffect;
        public WebModel WebModel => m_webModel;
        public float SearchRadius => m_searchRadius;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var damageSource = gameObject.AddComponent<WebberWeb>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
