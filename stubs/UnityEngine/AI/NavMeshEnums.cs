// Stand-in for UnityEngine.AI's enums: NavMeshPathStatus, ObstacleAvoidanceType, NavMeshCollectGeometry.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance,
        LowQualityObstacleAvoidance,
        MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance,
        HighQualityObstacleAvoidance
    }

    public enum NavMeshCollectGeometry
    {
        RenderMeshes,
        PhysicsColliders
    }
}
