using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Engine
{
    public static class NavMeshAgentExtensions
    {
        /// <summary>
        /// Attempts to set the agent's destination, and allows movement along the surface from closest point to the agent if point is
        /// not on a reachable surface.
        /// </summary>
        public static bool SetDestinationOrClosest(this NavMeshAgent agent, Vector3 destination, float maxDistance = 1.0f)
        {
            // Sampling only considers areas usable by this agent type and mask.
            NavMeshQueryFilter queryFilter = new NavMeshQueryFilter()
            {
                agentTypeID = agent.agentTypeID,
                areaMask    = agent.areaMask
            };

            // Snaps to the nearest navmesh point within maxDistance; returns false and leaves the
            // destination unchanged when none is found.
            if (NavMesh.SamplePosition(destination, out NavMeshHit navHit, maxDistance, queryFilter))
            {
                agent.destination = navHit.position;
                return true;
            }

            return false;
        }

        public static bool SetDestinationOrClosest(this NavMeshAgent agent, Vector3 destination, int areaMask, float maxDistance = 1.0f)
        {
            // The given areaMask replaces the agent's own mask for the sample only.
            NavMeshQueryFilter queryFilter = new NavMeshQueryFilter()
            {
                agentTypeID = agent.agentTypeID,
                areaMask    = areaMask
            };

            if (NavMesh.SamplePosition(destination, out NavMeshHit navHit, maxDistance, queryFilter))
            {
                agent.destination = navHit.position;
                return true;
            }

            return false;
        }
    }
}
