// Stand-in for UnityEngine.AI.NavMeshObstacle: a navmesh obstacle's settings.
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
    }
}
