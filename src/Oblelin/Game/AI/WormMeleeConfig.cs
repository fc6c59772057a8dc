/*
 * Settings for one worm strike. WormMeleeExecutor uses Population to fill the model pool, and
 * WormMeleeModel reads the timing and size fields each frame. With the defaults, the ring's outer
 * edge grows to 3 + 0.2 = 3.2. With LifeTime left at 0, the ring is at full size on its first
 * active frame and is released in that same frame.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Melee;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "WormMeleeConfig", menuName = "Weapons/DamageSources/Creatures/WormMeleeConfig")]
    public class WormMeleeConfig : BaseDamageSourceConfig
    {
        [SerializeField] private WormMeleeModelNullable m_model;
        [SerializeField] private float                  m_radius    = 3f;
        [SerializeField] private float                  m_lifeTime;
        /// <summary>
        /// Seconds between the model's Init and the first frame in which the ring grows.
        /// </summary>
        [SerializeField] private float                  m_aoeDelay  = 0.17f;
        [SerializeField] private float                  m_ringSize  = 0.2f;
        /// <summary>
        /// Height added to a hit collider's position to place the hit effect.
        /// </summary>
        [SerializeField] private float                  m_impactHeight = 0.9f;

        [SerializeField] private SelfManagedVfxNullable m_hitVFX;
        
        public float    Radius      => m_radius;
        
        public SelfManagedVfxNullable HitVFX => m_hitVFX;
        public float    LifeTime    => m_lifeTime;

        public float AOEDelay      => m_aoeDelay;
        public float RingSize      => m_ringSize;
        public float ImpactHeight  => m_impactHeight;
        public WormMeleeModelNullable Model => m_model;

        [Serializable]
        public class WormMeleeModelNullable : ObjectNullable<WormMeleeModel>
        {
            /// <summary>
            /// Number of model instances created in the pool when the executor is initialised.
            /// </summary>
            [SerializeField, Min(0)] private int m_population;

            public int Population => m_population;
        }

        public override IDamageSourceExecutor CreateExecutor() => new WormMeleeExecutor(this);
    }
}
