// Stand-in for UnityEngine.AI.NavMeshPath: a path's corners and status.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
    }
}
