// Stand-in for UnityEngine.AI.NavMeshObstacle: a navmesh obstacle's box.
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
