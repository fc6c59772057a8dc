// Stand-in for UnityEngine.AI.NavMeshData: baked navmesh data placed in the world (it is always empty here).
namespace UnityEngine.AI
{
    public sealed class NavMeshData : Object
    {
        public NavMeshData(int agentTypeID)
        {
        }

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Bounds sourceBounds { get; }
    }
}
