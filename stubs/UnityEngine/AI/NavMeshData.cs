// Stand-in for UnityEngine.AI.NavMeshData: baked navmesh data.
namespace UnityEngine.AI
{
    public sealed class NavMeshData : Object
    {
    }
}
