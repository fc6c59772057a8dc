/*
 * A condition that picks a free attraction point of the wanted type and stores it in a shared
 * variable. It asks the attraction point manager singleton to fill a fresh list with the points
 * within the max distance of the agent, or of an override position. It then skips busy points and
 * points whose type mask does not contain the wanted mask. The shared variable is always written,
 * so a failure sets it to null.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GetAttractionPoint : Conditional
    {
        [SerializeField]
        private bool m_getClosest = true;
        [SerializeField]
        [BitMask]
        private AttractionTypeBitMask m_attractionType = AttractionTypeBitMask.NONE;
        [SerializeField]
        private bool m_overridePosition = false;
        [SerializeField]
        private SharedVector3 m_position;
        [SerializeField]
        private SharedFloat m_maxDistance;
        [SerializeField]
        private SharedAttractionPoint m_attractionPoint;
        
        public override TaskStatus OnUpdate()
        {
            // A new list is allocated on each update and filled by the manager.
            var attractionPoints = new List<AttractionPoint>();

            var position = transform.position;
            
            if (m_overridePosition)
            {
                // The override only moves the centre of the search; the distance ranking below
                // still measures from the agent.
                position = m_position.Value;
            }
            
            MonoSingleton<AttractionPointManager>.Instance.
                GetAttractionPoints(position, m_maxDistance.Value, attractionPoints);

            AttractionPoint closestPoint = null;
            float shortestDistance = float.PositiveInfinity;
            
            for (var i = 0; i < attractionPoints.Count; i++)
            {
                if (!attractionPoints[i].Busy && attractionPoints[i].AttractionType.Contains(m_attractionType))
                {
                    // In closest mode every matching point is compared by squared distance;
                    // otherwise the first match in list order is taken and the loop stops.
                    if (m_getClosest)
                    {
                        float distance = (attractionPoints[i].transform.position - transform.position).sqrMagnitude;

                        // The first match is taken outright. For example, squared distances of 9,
                        // then 4, then 16 end on the point at 4.
                        if (shortestDistance == float.PositiveInfinity)
                        { 
                            closestPoint = attractionPoints[i];
                            shortestDistance = distance;
                        }
                        else if (distance < shortestDistance)
                        {
                            closestPoint = attractionPoints[i];
                            shortestDistance = distance;
                        }

                        continue;
                    }

                    closestPoint = attractionPoints[i];
                    break;
                }
            }

            m_attractionPoint.Value = closestPoint;
            
            if (closestPoint != null)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Failure;
        }
    }
}
