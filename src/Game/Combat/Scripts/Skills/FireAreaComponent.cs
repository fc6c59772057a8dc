/*
 * A timed fire zone on a trigger collider. After each physics step, trigger callbacks collect
 * living damageables on allowed layers with a matching target mask into a list that others read
 * through GetTargets. FixedUpdate clears that list before the next step. A collider that belongs
 * to a registered detector instead tells that detector it overlaps this area, which lets the
 * detector refresh the area's timer. When the timer runs out, the area disables itself and raises
 * its end and release events.
 */
using System;
using System.Collections.Generic;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [RequireComponent(typeof(Collider))]
    public class FireAreaComponent : MonoBehaviour, IReleasable<FireAreaComponent>       
    {
        private bool m_enable;
        private float m_timer;

        public Dictionary<int, FireAreaDetector> DetectorsDict { get; set; }
        public float Lifetime { get; set; }

        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }

        public event Action<FireAreaComponent> OnEnd;
        public event Action<FireAreaComponent> ReleaseEvent;

        /// <summary>
        /// Unity runs FixedUpdate before the physics step and trigger callbacks after it. This list
        /// is therefore emptied and then refilled each step, and holds the colliders touching the
        /// area in the latest step.
        /// </summary>
        private readonly List<BaseDamageable> m_damageables = new List<BaseDamageable>();


        public IReadOnlyList<BaseDamageable> GetTargets()
        {
            return m_damageables;
        }

        /// <summary>
        /// Must be called before the area does anything, since both Update and the trigger handlers
        /// return early until it sets the enabled flag.
        /// </summary>
        public void Init()
        {
            m_timer = Lifetime;
            m_enable = true;
        }

        private void Update()
        {
            if (!m_enable)
            {
                return;
            }

            // Counts down from Lifetime: a Lifetime of 2 releases the area about 2 seconds after
            // Init unless RefreshTimer resets it first.
            m_timer -= Time.deltaTime;
            if (m_timer <= 0)
            {
                Release();
            }
        }

        private void Release()
        {
            m_enable = false;
            OnEnd?.Invoke(this);
            ReleaseEvent?.Invoke(this);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Entering is handled the same as staying, so a target is counted on its first contact
            // step too.
            OnTriggerStay(other);
        }

        private void OnTriggerStay(Collider other)
        {
            if (!m_enable)
            {
                return;
            }

            // Detector colliders are checked first, by hash code, and are never added as damage
            // targets.
            if (DetectorsDict.TryGetValue(other.GetHashCode(), out var fireAreaDetector))
            {
                fireAreaDetector.OnDetectorStay(this);
                return;
            }

            if (!IsValidLayer(other.gameObject.layer))
            {
                return;
            }

            if (!Map<Collider, BaseDamageable>.Contains(other))
            {
                return;
            }
            
            var damageable = Map<Collider, BaseDamageable>.Get(other);

            // Dead damageables and those whose target mask this area does not include are skipped.
            if (damageable.IsDead || TargetMask.NotContains(damageable.TargetMask))
            {
                return;
            }

            m_damageables.Add(damageable);
        }

        private void FixedUpdate()
        {
            m_damageables.Clear();
        }

        public void RefreshTimer()
        {
            m_timer = Lifetime;
        }
        
        private bool IsValidLayer(int layerIndex)
        {
            var mask = LayerMask.value;
            // Layer 8 gives bit 256, and the collider passes only if that bit is set in LayerMask.
            var otherLayer = 1 << layerIndex;
            return (mask & otherLayer) == otherLayer;
        }
    }
}
