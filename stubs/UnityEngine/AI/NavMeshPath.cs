// Stand-in for UnityEngine.AI.NavMeshPath: a path's status (no path is ever found here).
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }
}
