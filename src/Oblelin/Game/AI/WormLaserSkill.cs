/*
 * Laser skill for the worm. OnStart picks a sweep line near the target and shows a fire warning.
 * The start point lies in an inner ring and must be reachable by a straight navmesh ray. The end
 * point lies a fixed distance toward a random point in an outer ring. Up to five tries are made
 * until the line clears the worm's radius. OnUpdate fails without a line; otherwise it turns to
 * the start, fires the skill, and moves the aim along the line while the laser is active.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class WormLaserSkill : WeaponAttack<WormAnomalyWeapon, WormAnomalyLogic>
    {
        [SerializeField]
        private float m_minLookAt = 1f;
        [SerializeField]
        private RangeFloat m_areaA = new RangeFloat(2, 4.5f);
        [SerializeField]
        private RangeFloat m_areaB = new RangeFloat(4.5f, 6);
        [SerializeField]
        private float m_swipeDistance = 3f;
        [SerializeField]
        private LayerMask m_fireRaycastMask;
        [SerializeField]
        private LayerMask m_fireObstacleMask;
        [SerializeField]
        private float m_speed = 2f;
        [SerializeField]
        private float m_wormRadius = 3f;

        private bool m_attacked;
        private const int MAX_SAMPLE_TRY = 5;

        private bool m_hasValidPath;

        private Vector3 m_startPoint;
        private Vector3 m_endPoint;
        private Vector3 m_sweepDir;
        private float m_currentDistance;

        public static Vector2 RandomInsideRing(float innerRadius, float outerRadius)
        {
            // This is the ring's width; for example, 2 to 4.5 gives 2.5, which is scaled and added
            // to the inner radius.
            float outsideMinusInside = outerRadius - innerRadius;

            // Set a random angle (in radians)
            float angle = Random.Range(0.0f, 2.0f * Mathf.PI);

            // Use Sqrt for uniform distribution
            float dist = innerRadius + Mathf.Sqrt(Random.Range(0.0f, 1.0f)) * outsideMinusInside;

            return new Vector2(dist * Mathf.Cos(angle), dist * Mathf.Sin(angle));
        }

        private static bool CircleSegmentInstersects(Vector3 o, Vector3 p, Vector3 q, float r)
        {
            // Shift coordinates such that center of circle is at (0, 0)
            Vector3 a = p - o;
            Vector3 b = q - o;
            Vector3 c = q - p; // c = b - a
            Vector3 d = p - q; // d = a - b

            // Distance to line calculation too big to fit in float32 when lines too long, so take max of lengths
            float lineDist = Mathf.Max(a.magnitude, b.magnitude);

            // Edge case for dot product catching special cases where dot product is negative, implying intersection with one or both rays
            float distToLine;
            // When both dot products are positive, the foot of the perpendicular from the center
            // falls between the endpoints, so the triangle height gives the distance. Otherwise
            // the nearer endpoint is the closest point.
            if (Vector3.Dot(a, d) > 0 && Vector3.Dot(b, c) > 0)
            {
                // Twice the triangle area divided by the base length is the height from the circle
                // center to the line.
                distToLine = 2 * TriangleArea(o, p, q) / c.magnitude;
            }
            else
            {
                distToLine = Mathf.Min(a.magnitude, b.magnitude);
            }

            // Intersection occurs when distance to line <= radius, and the largest line length >= radius (line isn't entirely inside circle)
            return distToLine <= r && lineDist >= r;
        }

        private static float TriangleArea(Vector3 A, Vector3 B, Vector3 C)
        {
            // Standard 3-side triangle area formula
            return Vector3.Cross(B - A, C - A).magnitude / 2f;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            // The target position is read once, so the sweep line stays fixed even if the target
            // moves later.
            var targetPos = Target.position;

            m_hasValidPath = false;
            m_currentDistance = 0;

            for (int i = 0; i < MAX_SAMPLE_TRY; i++)
            {
                m_startPoint = targetPos + RandomInsideRing(m_areaA.Min, m_areaA.Max).ToVector3XZ();
                if(!NavMesh.Raycast(transform.position, m_startPoint, out var hitInfoa, NavMesh.AllAreas))
                {
                    var sweepTo = targetPos + RandomInsideRing(m_areaB.Min, m_areaB.Max).ToVector3XZ();
                    m_sweepDir = (sweepTo - m_startPoint).normalized;
                    m_endPoint = m_startPoint + m_sweepDir * m_swipeDistance;

                    // A line that this test reports as crossing the worm's radius around its own
                    // position (3 units by default) is rejected, and sampling continues.
                    if (!CircleSegmentInstersects(transform.position, m_startPoint, m_endPoint, m_wormRadius))
                    {
                        // If all five tries fail, m_hasValidPath stays false and every OnUpdate
                        // returns Failure.
                        m_hasValidPath = true;
                        break;
                    }
                }
            }


            if (m_hasValidPath)
            {
                Character.ShowFireWarning(m_startPoint, m_endPoint);
            }
        }

        private bool Rotate(Vector3 targetPos)
        {
            var dir = Vector3Extensions.XZ(targetPos - transform.position).normalized;
            var angle = Vector3.Angle(transform.forward, dir);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * MovementLogic.Agent.angularSpeed);

            if (angle <= m_minLookAt)
            {
                return true;
            }

            return false;
        }

        private bool IsObstacle(int layer)
        {
            // OR-ing the layer's bit into the mask leaves it unchanged only when that bit is
            // already set. This tests whether the hit layer is in the obstacle mask.
            return m_fireObstacleMask == (m_fireObstacleMask | (1 << layer));
        }

        public override TaskStatus OnUpdate()
        {
            if (!m_hasValidPath)
            {
                return TaskStatus.Failure;
            }

            if (!m_attacked)
            {
                if (!Rotate(m_startPoint))
                {
                    return TaskStatus.Running;
                }

                // The warning is hidden only once the worm faces the start point, just before the
                // skill input is sent.
                Character.HideFireWarning();

                WeaponLogic.InputUpdate(new WeaponInputData()
                {
                    IsSkillExecute = true
                });

                m_attacked = true;
            }


            if(m_currentDistance < m_swipeDistance && Weapon.IsLaserActive())
            {
                // m_currentDistance runs from 0 to the swipe distance. At speed 2, the default
                // 3-unit sweep takes 1.5 seconds of active laser time.
                var sweepPoint = m_startPoint + m_sweepDir * m_currentDistance;

                Rotate(sweepPoint);

                // The IK target sits straight ahead of the worm at the sweep point's distance, so
                // it follows the body's turn rather than the exact sweep point.
                Character.IkTargetPoint = transform.position + transform.forward * Vector3.Distance(transform.position, sweepPoint);

                Ray ray = new Ray(Character.LaserPoint.position, (sweepPoint - Character.LaserPoint.position).normalized);

                if (Physics.Raycast(ray, out var rayHitInfo, 50f, m_fireRaycastMask, QueryTriggerInteraction.Ignore))
                {
                    // Hitting an obstacle layer stops damage and jumps the distance to the end,
                    // which ends the sweep on this update.
                    if (IsObstacle(rayHitInfo.transform.gameObject.layer))
                    {
                        Weapon.StopLaserDamage();
                        m_currentDistance = m_swipeDistance;
                    }
                    else
                    {
                        Weapon.FirePosition = rayHitInfo.point;
                    }
                }
                m_currentDistance += Time.deltaTime * m_speed;

                // Damage stops when the sweep reaches its end, and the task keeps running while
                // the weapon's input update returns true.
                if (m_currentDistance >= m_swipeDistance)
                {
                    Weapon.StopLaserDamage();
                }
            }

            if (WeaponLogic.InputUpdate(new WeaponInputData()))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
