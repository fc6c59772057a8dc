/*
 * Config asset for lobbed grenade projectiles. It holds the model, range, arc curve, lifetime and
 * collision radius that GrenadeBulletModel reads when throwing and checking hits. It also holds
 * the instance count, repeat count and repeat delay, effects and sounds for spawning, attaching,
 * collision and explosion, and optional extra damage source and dealer configs. CreateExecutor
 * hands the asset to a GrenadeBulletExecutor.
 */
using UnityEngine;

using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "GrenadeBulletConfig", menuName = "Weapons/DamageSources/Projectiles/GrenadeBulletConfig")]
    public class GrenadeBulletConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// By default the arc peaks at a third of the throw distance; e.g. a 9 unit throw rises 3
        /// units.
        /// </summary>
        private const float DEFAULT_FACTOR = 1f / 3f;
        
        [SerializeField]
        private GrenadeBulletModelNullable m_model;
        /// <summary>
        /// Throw shortens longer throws to this distance and divides by it to sample HeightFactor,
        /// so the curve's x axis runs from 0 to 1 over the full range.
        /// </summary>
        [Min(0f)]
        [SerializeField]
        private float m_maxDistance;
        /// <summary>
        /// Sampled at distance / MaxDistance and multiplied by the distance; e.g. with a maximum of
        /// 20, a 10 unit throw and a curve value of 0.5 peak at 5 units.
        /// </summary>
        [Tooltip("Height Factor = TRAJECTORY_MAX_HEIGHT / DISTANCE(FROM,TO)")]
        [SerializeField]
        private AnimationCurve m_heightFactor = AnimationCurve.Constant(0f, 1f, DEFAULT_FACTOR);
        /// <summary>
        /// Seconds until the grenade explodes on its own; a solid hit sets the remaining time to
        /// zero instead.
        /// </summary>
        [Min(0f)]
        [SerializeField]
        private float m_lifeTime;
        
        /// <summary>
        /// Radius of the sphere overlap and sweep that the model runs each frame from its previous
        /// position to its current one.
        /// </summary>
        [Min(0.1f)]
        [SerializeField]
        private float m_collisionRadius = 0.5f;
        /// <summary>
        /// Min keeps at least one repeat in the inspector.
        /// </summary>
        [Min(1f)]
        [SerializeField]
        private int m_repeatsCount = 1;
        /// <summary>
        /// Min keeps at least one instance in the inspector.
        /// </summary>
        [Min(1f)]
        [SerializeField]
        private int m_instancesCount = 1;
        [Min(0f)]
        [SerializeField]
        private float m_repeatsDelay;
        [SerializeField]
        private bool m_allowXyzRotation;
        
        [SerializeField] private SelfManagedVfxNullable m_spawnVisualEffect;
        [SerializeField] private SelfManagedVfxNullable m_explosionVisualEffect;
        [SerializeField] private SelfManagedVfxNullable m_collisionVisualEffect;

        [SerializeField] private SoundEvent m_spawnEvent;
        [SerializeField] private SoundEvent m_attachedEvent;
        [SerializeField] private SoundEvent m_explosionEvent;
        [SerializeField] private SoundEvent m_collisionEvent;
        
        [SerializeField] private GroupingData m_groupingData;
        [SerializeField] private BaseDamageSourceConfigNullable m_extraDamageSourceConfig;
        [SerializeField] private BaseDamageDealerConfigNullable m_extraDamageDealerConfig;

        public GrenadeBulletModelNullable Model => m_model;
        public GroupingData GroupingData => m_groupingData;
        public float LifeTime => m_lifeTime;
        public float MaxDistance => m_maxDistance;
        public AnimationCurve HeightFactor => m_heightFactor;
        public int RepeatsCount => m_repeatsCount;
        public int InstancesCount => m_instancesCount;
        public float RepeatsDelay => m_repeatsDelay;
        
        public SelfManagedVfxNullable SpawnVisualEffect => m_spawnVisualEffect;
        public SelfManagedVfxNullable ExplosionVisualEffect => m_explosionVisualEffect;
        public SelfManagedVfxNullable CollisionVisualEffect => m_collisionVisualEffect;
        
        public SoundEvent SpawnEvent => m_spawnEvent;
        public SoundEvent AttachedEvent => m_attachedEvent;
        public SoundEvent ExplosionEvent => m_explosionEvent;
        public SoundEvent CollisionEvent => m_collisionEvent;
        public bool AllowXyzRotation => m_allowXyzRotation;
        public float CollisionRadius => m_collisionRadius;

        public BaseDamageSourceConfigNullable ExtraDamageSourceConfig => m_extraDamageSourceConfig;
        public BaseDamageDealerConfigNullable ExtraDamageDealerConfig => m_extraDamageDealerConfig;

        public override IDamageSourceExecutor CreateExecutor()
        {
            return new GrenadeBulletExecutor(this);
        }

        public override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
        }
    }
}
