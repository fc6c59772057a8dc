/*
 * Behavior-tree action that occupies or releases the shared attraction point for this GameObject,
 * depending on m_occupy.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class OccupyAttractionPoint : Action
    {
        [SerializeField] SharedAttractionPoint m_attractionPoint;
        [SerializeField] bool m_occupy;

        public override TaskStatus OnUpdate()
        {
            // Fails without touching anything when no attraction point is set.
            if (m_attractionPoint.Value == null)
            {
                return TaskStatus.Failure;
            }
            else if(m_occupy)
            {
                m_attractionPoint.Value.Occupy(gameObject);
            }
            else
            {
                m_attractionPoint.Value.Release(gameObject);
            }

            return TaskStatus.Success;
        }
    }
}
