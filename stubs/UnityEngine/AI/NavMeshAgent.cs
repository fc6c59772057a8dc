// Stand-in for UnityEngine.AI.NavMeshAgent: the navmesh is everywhere and open (see NavMesh), so a path is the straight line to the destination;
// each frame an enabled agent that is not stopped walks it at its speed, up to its stopping distance. Warp, Move and nextPosition place it;
// with updatePosition off the agent walks its own position and leaves the transform alone.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private const float ARRIVAL_MARGIN = 0.0001f;
        private static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

        private Vector3 m_Destination;
        private Vector3 m_Position;
        private bool m_HasPath;
        [System.NonSerialized]
        private NavMeshPath m_Path = new NavMeshPath();

        public NavMeshAgent()
        {
            s_Agents.Add(this);
        }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int agentTypeID { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => m_HasPath && !isStopped ? (m_Destination - nextPosition).normalized * speed : Vector3.zero;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public bool hasPath => m_HasPath;
        public bool pathPending => false;
        public bool isPathStale => false;
        public NavMeshPathStatus pathStatus => m_Path.status;
        public float remainingDistance => m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f;

        public Vector3 destination
        {
            get => m_Destination;
            set => SetDestination(value);
        }

        public NavMeshPath path
        {
            get => m_Path;
            set => m_Path = value;
        }

        public Vector3 nextPosition
        {
            get => updatePosition ? transform.position : m_Position;
            set
            {
                m_Position = value;
                if (updatePosition)
                {
                    transform.position = value;
                }
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.", this);
                return false;
            }
            // The path is complete at once here. Unity may plan it over later frames and leaves
            // pathPending true in the meantime.
            m_Destination = target;
            m_HasPath = true;
            m_Path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Destination = nextPosition;
        }

        public bool Warp(Vector3 newPosition)
        {
            m_Position = newPosition;
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            nextPosition += offset;
        }

        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(nextPosition, targetPosition, out hit, areaMask);

        public void ActivateCurrentOffMeshLink(bool activated)
        {
        }

        public void CompleteOffMeshLink()
        {
        }

        // The stand-in player loop's navigation update, after the scripts' Update.
        internal static void UpdateAgents()
        {
            s_Agents.RemoveAll(a => a.m_Destroyed);
            foreach (NavMeshAgent agent in s_Agents.ToArray())
            {
                if (agent.isActiveAndEnabled)
                {
                    agent.Step(Time.deltaTime);
                }
            }
        }

        private void Step(float deltaTime)
        {
            Vector3 position = nextPosition;
            if (!m_HasPath || isStopped || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            // Full speed is reached at once and kept until the stop. Acceleration, angularSpeed,
            // updateRotation, radius and avoidance are stored but not applied. Unity's agent
            // speeds up, brakes near the end, turns and steers round others.
            Vector3 toDestination = m_Destination - position;
            float distance = toDestination.magnitude;
            // It stops a hair inside its stopping distance, so an arrived agent reads
            // remainingDistance <= stoppingDistance despite the float rounding of the step.
            float step = Mathf.Min(speed * deltaTime, Mathf.Clamp(distance - stoppingDistance + ARRIVAL_MARGIN, 0f, distance));
            nextPosition = position + (distance > 0f ? toDestination / distance * step : Vector3.zero);
            velocity = (nextPosition - position) / deltaTime;
            if (distance - step <= stoppingDistance)
            {
                velocity = Vector3.zero;
            }
        }
    }
}
