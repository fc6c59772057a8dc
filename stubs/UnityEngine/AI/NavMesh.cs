// Stand-in for UnityEngine.AI.NavMesh: navigation queries over a navmesh that is never built here; they find nothing.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
    }
}
