/*
 * Travels with a moving object and leaves a fire trail effect whose bounds grow to cover every
 * position it has passed. Fire areas report overlaps to it during trigger callbacks through
 * OnDetectorStay. RefreshOverlapAreaTimer resets the timer of each area currently overlapped, so
 * areas under the detector keep burning. Enable must run before the first FixedUpdate, because
 * FixedUpdate writes to the trail effect that Enable creates.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class FireAreaDetector : MonoBehaviour, IReleasable<FireAreaDetector>
    {
        private static readonly int FLAME_DURATION = Shader.PropertyToID("flame burn duration");
        private static readonly int BOUNDS_CENTER = Shader.PropertyToID("Bounds_center");
        private static readonly int BOUNDS_SIZE = Shader.PropertyToID("Bounds_size");

        [SerializeField]
        private Collider m_overlapDetector = default;

        [SerializeField]
        private UserManagedVfx m_trailVfxPrefab = default;

        /// <summary>
        /// Cleared in FixedUpdate before physics and refilled by area callbacks after it, so it
        /// lists the areas overlapped in the latest step.
        /// </summary>
        private List<FireAreaComponent> m_overlapFireAreas = new List<FireAreaComponent>();
        private BaseVfx m_trailVfx;

        private Bounds m_bounds;
        public float FireLifetime { get; set; }

        public Collider OverlapDetector => m_overlapDetector;

        public int OverlapCount => m_overlapFireAreas.Count;

        public event Action<FireAreaDetector> ReleaseEvent;
        
        public void OnDetectorStay(FireAreaComponent model)
        {
            m_overlapFireAreas.Add(model);
        }

        private void FixedUpdate()
        {
            // The bounds only grow, so encapsulating the current position each step makes them
            // span the whole path. The center is sent relative to the detector, since the trail is
            // played on its transform.
            m_bounds.Encapsulate(transform.position);
            var center = (m_bounds.max + m_bounds.min) / 2;
            center -= transform.position;
            
            m_trailVfx.VisualEffects[0].SetVector3(BOUNDS_SIZE, m_bounds.size);
            m_trailVfx.VisualEffects[0].SetVector3(BOUNDS_CENTER, center);
            
            m_overlapFireAreas.Clear();
        }

        public void Enable()
        {
            // Starts as a 2 by 3 by 2 box around the start position, so the trail has a size
            // before any movement.
            m_bounds = new Bounds(transform.position, new Vector3(2f, 3f, 2f));
            m_trailVfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_trailVfxPrefab).Pop().Play(transform);

            // A lifetime of zero or less leaves the effect's own burn duration unchanged.
            if (FireLifetime > 0f)
            {
                m_trailVfx.VisualEffects[0].SetFloat(FLAME_DURATION, FireLifetime);
            }
        }

        public void Release()
        {
            // Detaching before stopping leaves the trail where the detector last was, instead of
            // following its transform afterwards.
            m_trailVfx.SetParent(null);
            m_trailVfx.transform.position = transform.position;
            m_trailVfx.Stop();
            m_trailVfx.Release();
            m_overlapFireAreas.Clear();
            ReleaseEvent?.Invoke(this);
        }

        public void RefreshOverlapAreaTimer()
        {
            for (var i = 0; i < m_overlapFireAreas.Count; i++)
            {
                m_overlapFireAreas[i].RefreshTimer();
            }
        }
    }
}
