using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Input logic provided by a nav mesh agent
    /// </summary>
    public class NavMeshInputLogic : AIInputLogic
    {
        [SerializeField]
        private NavMeshAgent m_agent;

        public override Vector2 MoveVector2
        {
            // Drops the vertical part and maps world x/z onto the 2D move vector.
            get => new Vector2(m_agent.desiredVelocity.x, m_agent.desiredVelocity.z);
        }
    }
}
