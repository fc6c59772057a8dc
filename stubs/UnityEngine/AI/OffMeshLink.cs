// Stand-in for UnityEngine.AI.OffMeshLink: a link between navmesh points.
namespace UnityEngine.AI
{
    public sealed class OffMeshLink : Behaviour
    {
    }
}
