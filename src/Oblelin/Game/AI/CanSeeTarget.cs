/*
 * A behaviour-tree condition that succeeds when the nearest thing along a level line toward the
 * shared target is the target itself. It casts a ray or a sphere from an offset point on the agent
 * and ignores hits on the agent's own transform. It then compares the closest remaining hit with
 * the target.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CanSeeTarget : Conditional
    {
        public enum CastMode
        {
            Ray,
            Sphere,
        }
        
        [SerializeField] 
        private CastMode m_castMode = CastMode.Ray;
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private LayerMask m_layerMask;
        [SerializeField]
        private float m_maxDistance = 10f;
        [SerializeField]
        private float m_sphereCastRadius = 0.25f;
        [SerializeField]
        private float m_forwardOffset;
        [SerializeField]
        private float m_heightOffset;

        /// <summary>
        /// Reused buffer for the non-allocating casts; hits beyond 32 are dropped by the physics
        /// call.
        /// </summary>
        private RaycastHit[] m_hits = new RaycastHit[32];
        
        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
            {
                return TaskStatus.Failure;
            }

            // The origin is pushed forward along the agent's facing and raised by the height
            // offset; for example, offsets of 0.5 and 1 put it half a unit ahead and one unit up.
            Vector3 origin = transform.position + (transform.forward* m_forwardOffset) + new Vector3(0f,m_heightOffset, 0f);
            Vector3 dir = m_target.Value.position - origin;
            // The vertical difference is dropped, so the cast runs level at the origin's height
            // toward the target's horizontal position.
            dir.y = 0;
            Ray r = new Ray(origin, dir);

            float closest = float.PositiveInfinity;
            int closestIndex = 0;

            int c;

            if (m_castMode == CastMode.Sphere)
            {
                // Trigger colliders are ignored in both modes.
                c = Physics.SphereCastNonAlloc(r, m_sphereCastRadius, m_hits, m_maxDistance, m_layerMask, QueryTriggerInteraction.Ignore);
            }
            else
            {
                c = Physics.RaycastNonAlloc(r, m_hits, m_maxDistance, m_layerMask, QueryTriggerInteraction.Ignore);
            }
            
            // Nothing hit within the max distance counts as not seen.
            if (c == 0)
            {
                return TaskStatus.Failure;
            }

            // Non-alloc results are not sorted by distance, so the nearest hit is found by
            // scanning.
            for (var i = 0; i < c; i++)
            {
                if (m_hits[i].transform == transform)
                {
                    continue;
                }

                if (m_hits[i].distance < closest)
                {
                    closestIndex = i;
                    closest = m_hits[i].distance;
                }
            }
            
            // Any nearer collider between the agent and the target blocks sight and fails the
            // check.
            if (m_hits[closestIndex].transform != m_target.Value)
            {
                return TaskStatus.Failure;
            }
            
            return TaskStatus.Success;
        }
    }
}
