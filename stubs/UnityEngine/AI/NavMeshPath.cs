// Stand-in for UnityEngine.AI.NavMeshPath: a path's status.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }
}
