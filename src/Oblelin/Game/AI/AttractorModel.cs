/*
 * Pooled MonoBehaviour that, for Duration seconds after Init, finds damageables within Radius
 * every frame. It reports each new one once through CollisionEvent and drags those that accept the
 * PULL status effect toward itself. Pulled targets live in a dictionary with their own elapsed
 * time, so each follows the force curve from the moment it was caught, and death events remove
 * them early. When its lifetime runs out, it drops its death subscriptions and raises
 * ReleaseEvent.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using Object = System.Object;

namespace Oblelin.Game.AI
{
    public class AttractorModel : MonoBehaviour, IDamageSource, IOwner, IReleasable<AttractorModel>
    {
        /// <summary>
        /// A single overlap buffer with capacity 64, shared by every attractor. It is cleared
        /// before each query, so results must be read before another query runs.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new(64);

        public event Action<AttractorModel, Collider, Vector3> CollisionEvent;
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public event Action<AttractorModel> ReleaseEvent;

        private AttractorConfig m_config;
        /// <summary>
        /// Targets being pulled, keyed by damageable. Each entry holds the transform that gets
        /// moved and that target's own pull time.
        /// </summary>
        private Dictionary<BaseDamageable, Attracted> m_attracted = new();
        /// <summary>
        /// Targets reported that do not accept PULL, so they are not reported again in this use.
        /// </summary>
        private HashSet<BaseDamageable> m_notPulled = new();
        private float m_time;

        /// <summary>
        /// Unsubscribes from the previous use's targets before clearing. A pooled instance is
        /// reused, so stale death handlers would otherwise still reach this object.
        /// </summary>
        public void Init(AttractorConfig config)
        {
            m_config = config;
            foreach (KeyValuePair<BaseDamageable,Attracted> pair in m_attracted)
            {
                pair.Value.Damageable.DeathOfEvent -= OnDeath;
            }
            m_attracted.Clear();
            m_notPulled.Clear();
            m_time = 0;
        }

        /// <summary>
        /// A dead target stops being moved and leaves both sets.
        /// </summary>
        private void OnDeath(BaseDamageable damageable)
        {
            damageable.DeathOfEvent -= OnDeath;
            m_attracted.Remove(damageable);
        }

        private void GetTargetsInRadius()
        {
            NON_ALLOC_RAYCAST.Clear();
            // Queries a sphere of Radius around the attractor, filtered by the config's Mask.
            NON_ALLOC_RAYCAST.SphereOverlap(transform.position, m_config.Radius, m_config.Mask);
            var results = NON_ALLOC_RAYCAST.Results;

            for (int i = 0; i < NON_ALLOC_RAYCAST.Count; i++)
            {
                Collider collider = results[i].Collider;
                // Colliders not mapped to a damageable, or already reported, are skipped.
                if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out var damageable) ||
                    m_attracted.ContainsKey(damageable) || m_notPulled.Contains(damageable))
                {
                    continue;
                }

                // The target mask must contain the damageable's mask. Other targets are skipped
                // without being remembered, so they are checked again on the next scan.
                if (!TargetMask.Contains(damageable.TargetMask))
                {
                    continue;
                }

                // Fires before the PULL check, so targets that cannot be pulled still take damage
                // once but are not added.
                CollisionEvent?.Invoke(this, collider, collider.transform.position);

                if (!damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.PULL))
                {
                    m_notPulled.Add(damageable);
                    continue;
                }

                // Subscribed so that a target dying mid-pull is dropped; Init and expiry
                // unsubscribe it again.
                damageable.DeathOfEvent += OnDeath;
                m_attracted.Add(damageable, new Attracted
                {
                    Damageable = damageable,
                    Transform = collider.transform
                });
            }
        }

        /// <summary>
        /// Per-target pull state. Time counts the seconds since this target was caught and drives
        /// the force curve.
        /// </summary>
        public class Attracted
        {
            public BaseDamageable Damageable;
            public Transform Transform;
            public float Time;
        }
        
        private void AttractTargets()
        {
            foreach (var pair in m_attracted)
            {
                var item = pair.Value;
                // Direction from the target toward the attractor, taken from XZ(). A zero-length
                // delta is skipped so the division below never divides by zero.
                Vector3 delta = (transform.position - item.Transform.position).XZ();
                float distance = delta.magnitude;
                if (distance <= 0f)
                {
                    continue;
                }

                delta /= distance;
                // Step length is curve(clamp01(itemTime / Duration)) * Force * deltaTime. For
                // example, a curve value of 1, Force 20 and deltaTime 0.02 give 0.4 units.
                delta *= m_config.ForceCurve.Evaluate(Mathf.Clamp01(item.Time / m_config.Duration)) * m_config.Force * Time.deltaTime;

                // Damping grows as the target nears the centre. With Radius 20 and Drag 0.1, at
                // distance 10 drag is 0.5^0.1 ≈ 0.933, so only about 0.027 of the 0.4 step is
                // applied. At Radius or beyond, drag is 0 and the full step applies.
                float drag = Mathf.Pow(1f - Mathf.Clamp01(distance / m_config.Radius), m_config.Drag);
                item.Transform.position += delta - delta * drag;

                item.Time += Time.deltaTime;
            }
        }

        private void Update()
        {
            // Scanning before moving lets a target caught this frame be pulled in the same frame.
            GetTargetsInRadius();
            AttractTargets();
            
            m_time += Time.deltaTime;
            // Lifetime uses the attractor's own timer, while the force curve uses each target's
            // time. With Duration 0.5, release happens on the first frame after more than 0.5 s
            // has accumulated.
            if (m_time > m_config.Duration)
            {
                foreach (BaseDamageable damageable in m_attracted.Keys)
                {
                    damageable.DeathOfEvent -= OnDeath;
                }
                CollisionEvent -= CollisionEvent;
                ReleaseEvent?.Invoke(this);
            }
        }
    }
}
