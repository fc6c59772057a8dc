// Stand-in for UnityEngine.AI.NavMeshBuildSettings: an agent type's navmesh build settings.
namespace UnityEngine.AI
{
    public struct NavMeshBuildSettings
    {
    }
}
