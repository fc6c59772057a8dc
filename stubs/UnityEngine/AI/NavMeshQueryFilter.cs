// Stand-in for UnityEngine.AI.NavMeshQueryFilter: which agents and areas a query uses.
namespace UnityEngine.AI
{
    public struct NavMeshQueryFilter
    {
    }
}
