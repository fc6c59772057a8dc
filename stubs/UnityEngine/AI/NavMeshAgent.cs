// Stand-in for UnityEngine.AI.NavMeshAgent: keeps its destination and settings; with no navmesh it is never on one, finds no path and steers nothing. Warp, Move and nextPosition place its transform.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;
        [System.NonSerialized]
        private NavMeshPath m_Path = new NavMeshPath();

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
        public Vector3 desiredVelocity => Vector3.zero;
        public bool isOnNavMesh => false;
        public bool isOnOffMeshLink => false;
        public bool hasPath => false;
        public bool pathPending => false;
        public bool isPathStale => false;
        public NavMeshPathStatus pathStatus => m_Path.status;
        public float remainingDistance => Vector3.Distance(transform.position, m_Destination);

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
            get => transform.position;
            set => transform.position = value;
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_Path.status = NavMeshPathStatus.PathInvalid;
            return false;
        }

        public void ResetPath()
        {
            m_Destination = transform.position;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_Destination = newPosition;
            return true;
        }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(transform.position, targetPosition, out hit, areaMask);

        public void ActivateCurrentOffMeshLink(bool activated)
        {
        }

        public void CompleteOffMeshLink()
        {
        }
    }
}
