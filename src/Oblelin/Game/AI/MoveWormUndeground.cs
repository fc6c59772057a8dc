/*
 * Action that moves the worm straight to a random reachable point on the navmesh, then turns it to
 * face the target. With the configured probability it picks a distance from the near range,
 * otherwise from the far range. It then tries up to ten evenly spaced headings, starting at a
 * random one, and takes the first spot that navmesh sampling accepts.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class MoveWormUndeground : CharacterAction<WormAnomalyLogic>
    {
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private RangeFloat m_area1Range = new RangeFloat(0, 5);
        [SerializeField]
        private RangeFloat m_area2Range = new RangeFloat(8, 12);
        [SerializeField]
        private float m_area1Probablity = 0.35f;

        private const int MAX_TRY = 10;
        private const float SAMPLE_RADIUS = 1f;

        public override TaskStatus OnUpdate()
        {
            float distance;
            if (Random.Range(0f, 1f) <= m_area1Probablity)
            {
                distance = m_area1Range.Random;
            }
            else
            {
                distance = m_area2Range.Random;
            }

            // Headings step by 36 degrees (360 / 10). Starting at a random step and adding one
            // step per try covers all ten directions once, since sine and cosine wrap past 360. If
            // none samples, the worm stays in place and the task still succeeds.
            float angle = (360f / MAX_TRY) * Random.Range(0, MAX_TRY);
            for (int i = 0; i < MAX_TRY; i++)
            {
                var sampleDir = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0, Mathf.Cos(angle * Mathf.Deg2Rad)).normalized;
                if (NavMesh.SamplePosition(transform.position + sampleDir * distance, out var tryPos, SAMPLE_RADIUS, NavMesh.AllAreas))
                {
                    transform.position = tryPos.position;
                    break;
                }
                angle += 360f / MAX_TRY;
            }

            if (m_target.Value)
            {
                // Flattening to XZ keeps the worm upright when the target is above or below it.
                var dir = Vector3Extensions.XZ(m_target.Value.position - transform.position).normalized;
                transform.rotation = Quaternion.LookRotation(dir);
            }

            return TaskStatus.Success;
        }
    }
}
