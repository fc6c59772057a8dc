/*
 * Asset describing an area damage source. CreateExecutor returns an AreaDamageSourceExecutor tied
 * to this config, which uses Prefab as the pool key and calls Apply on each instance it spawns.
 * Apply copies the timing, radius, effect and sound settings onto the instance. The owner, masks,
 * position, handler and dealer config are set by the executor instead.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Area
{
    using Game.Combat.Scripts.Weapons_New.VFX;
    using Game.Combat.Scripts.Weapons_New.Weapons;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AreaDamageSourceConfig", menuName = "Weapons/DamageSources/Area/AreaDamageSourceConfig")]
    public class AreaDamageSourceConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// Lifetime in seconds; it is copied on every spawn, which resets the instance's countdown.
        /// </summary>
        [Min(0f)]
        [SerializeField] private float m_duration;
        [SerializeField] [Min(0f)] private float m_radius = 1f;
        [Min(0f)]
        [SerializeField] private float m_damageCooldown = 1f;
        [Min(0f)]
        [SerializeField] private float m_damageInterval = 0.02f;
        /// <summary>
        /// Prefab that the executor's pool is keyed on.
        /// </summary>
        [SerializeField] private AreaDamageSource m_prefab;
        [SerializeField] private SelfManagedVfxNullable m_impactVfx;
        [SerializeField] private SelfManagedVfxNullable m_intervalVfx;
        [SerializeField] private UserManagedVfxNullable m_loopVfx;
        
        [SerializeField] private SoundEvent m_enableEvent;
        [SerializeField] private SoundEvent m_disableEvent;
        [SerializeField] private SoundEvent m_intervalEvent;
        [SerializeField] private SoundEvent m_impactEvent;

        public AreaDamageSource Prefab => m_prefab;
        public float Duration => m_duration;
        public float Radius => m_radius;
        public float DamageCooldown => m_damageCooldown;
        public float DamageInterval => m_damageInterval;

        public SelfManagedVfxNullable ImpactVfx => m_impactVfx;
        public SelfManagedVfxNullable IntervalVfx => m_intervalVfx;
        public UserManagedVfxNullable LoopVfx => m_loopVfx;
        public SoundEvent EnableEvent => m_enableEvent;
        public SoundEvent DisableEvent => m_disableEvent;
        public SoundEvent IntervalEvent => m_intervalEvent;
        public SoundEvent ImpactEvent => m_impactEvent;

        public override IDamageSourceExecutor CreateExecutor()
        {
            return new AreaDamageSourceExecutor(this);
        }

        /// <summary>
        /// Returns the same instance, so the call can be chained.
        /// </summary>
        public AreaDamageSource Apply(AreaDamageSource source)
        {
            source.Duration = Duration;
            source.Radius = Radius;
            source.DamageCooldown = DamageCooldown;
            source.DamageInterval = DamageInterval;
            source.ImpactVfx = ImpactVfx;
            source.IntervalVfx = IntervalVfx;
            source.LoopVfx = LoopVfx;
            source.EnableEvent = EnableEvent;
            source.DisableEvent = DisableEvent;
            source.IntervalEvent = IntervalEvent;
            source.ImpactEvent = ImpactEvent;

            return source;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
        }
    }
}
