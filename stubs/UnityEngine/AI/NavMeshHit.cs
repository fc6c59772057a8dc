// Stand-in for UnityEngine.AI.NavMeshHit: the result of a navmesh query.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
    }
}
