/*
 * Holds the serialized settings for one particle shot. GroupingData turns the accumulated
 * horizontal and vertical spread into a rotation around the firing direction. ParticleShotData
 * carries the per-shot values that ParticleBullet reads: collision limits, the repeat-damage mode,
 * cooldown, expiry damage, effects, sounds and emitter settings.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [Serializable]
    public class GroupingData
    {
        [SerializeField] private AnimationCurve m_horizontalDistributionCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private AnimationCurve m_verticalDistributionCurve = AnimationCurve.Constant(0f, 1f, 1f);
        
        [SerializeField] private DistributionType m_horizontalDistributionType = DistributionType.LINEAR;
        [SerializeField] private ShotGrouping m_horizontal;
        
        [SerializeField] private DistributionType m_verticalDistributionType = DistributionType.LINEAR;
        [SerializeField] private ShotGrouping m_vertical;
        
        public ShotGrouping Horizontal => m_horizontal;
        public ShotGrouping Vertical => m_vertical;
        
        public void Attenuate()
        {
            Horizontal.Attenuate();
            Vertical.Attenuate();
        }

        public void Accumulate()
        {
            Horizontal.Accumulate();
            Vertical.Accumulate();
        }

        public Quaternion GetRotation(float factor, Vector3 forward)
        {
            float x = GetValue(type: m_verticalDistributionType, value: Vertical.Accumulation, factor: factor, curve: m_verticalDistributionCurve);
            float y = GetValue(type: m_horizontalDistributionType, value: Horizontal.Accumulation, factor: factor, curve: m_horizontalDistributionCurve);

            // Pitch comes from the vertical grouping and yaw from the horizontal grouping, both
            // applied in the frame of LookRotation(forward).
            return Quaternion.LookRotation(forward) * Quaternion.Euler(x, y, 0f);
        }

        private float GetValue(DistributionType type, float value, float factor, AnimationCurve curve)
        {
            float v = curve.Evaluate(factor);
            // Mathf.Sign gives -1 for a factor below 0.5 and 1 from 0.5 up. Example: value 10 with
            // a flat curve yields -10 for LINEAR at factor 0.25 and 10 at 0.75. CONTROLLED_RANDOM
            // takes a random magnitude with the same sign, while RANDOM ignores the sign.
            float f = Mathf.Sign(Mathf.Lerp(-1f, 1f, factor));
            switch (type)
            {
                case DistributionType.LINEAR:
                {
                    return value * f * v;
                }
                case DistributionType.RANDOM:
                {
                    return Random.Range(-value, value) * v;
                }
                case DistributionType.CONTROLLED_RANDOM:
                {
                    return Random.Range(0f, value) * f * v;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }
            }
        }

        /// <summary>
        /// Each ShotGrouping goes through its constructor, but AnimationCurve is a class, so the
        /// copy shares the same curve objects as the original.
        /// </summary>
        public GroupingData Copy()
        {
            return new GroupingData
            {
                m_horizontal = new ShotGrouping(m_horizontal),
                m_vertical = new ShotGrouping(m_vertical),
                m_horizontalDistributionCurve = m_horizontalDistributionCurve,
                m_verticalDistributionCurve = m_verticalDistributionCurve,
                m_horizontalDistributionType = m_horizontalDistributionType,
                m_verticalDistributionType = m_verticalDistributionType
            };
        }

        [Serializable]
        private enum DistributionType
        {
            LINEAR, RANDOM, CONTROLLED_RANDOM
        }
    }

    [Serializable]
    public class ParticleShotData : ISerializationCallbackReceiver
    {
        [SerializeField, Min(1)] private int m_count = 1;
        [SerializeField, Min(0f)] private float m_delay;
        /// <summary>
        /// ParticleBullet expires a particle once its count reaches this value, and HandleCheck
        /// pins the count here.
        /// </summary>
        [SerializeField, Min(1)] private int m_maxCollisionsCount = 1;
        /// <summary>
        /// When true, ParticleBullet uses the time-based cooldown list instead of hitting each
        /// collider once per particle, and it stops counting hits per collider.
        /// </summary>
        [SerializeField] private bool m_allowRepeatedDamage;
        /// <summary>
        /// When true, a particle that expires deals damage at its final position.
        /// </summary>
        [SerializeField] private bool m_outOfRangeDealTo;
        [SerializeField, Min(0f)] private float m_damageCooldown;

        [SerializeField] private GroupingData m_groupingData;
        
        [SerializeField] private SelfManagedVfxNullable m_spawnVisualEffect;
        [SerializeField] private SelfManagedVfxNullable m_impactVisualEffect;
        [SerializeField] private SelfManagedVfxNullable m_connectionVisualEffect;
        
        [SerializeField] private SoundEvent m_spawnEvent;
        [SerializeField] private SoundEvent m_impactEvent;
        
        [SerializeField] private ParticleEmitterSettings m_emitterSettings;

        public int Count => m_count;
        public float Delay => m_delay;
        public GroupingData GroupingData => m_groupingData;
        public ParticleEmitterSettings EmitterSettings => m_emitterSettings;
        public bool AllowRepeatedDamage => m_allowRepeatedDamage;
        public float DamageCooldown => m_damageCooldown;
        public int MaxCollisionsCount => m_maxCollisionsCount;
        public bool OutOfRangeDealTo => m_outOfRangeDealTo;

        public SelfManagedVfxNullable SpawnVisualEffect => m_spawnVisualEffect;
        public SelfManagedVfxNullable ImpactVisualEffect => m_impactVisualEffect;
        public SelfManagedVfxNullable ConnectionVisualEffect => m_connectionVisualEffect;

        public SoundEvent SpawnEvent => m_spawnEvent;
        public SoundEvent ImpactEvent => m_impactEvent;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }
    }
}
