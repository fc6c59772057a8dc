// Stand-in for UnityEngine.MeshCollider: a mesh collision shape.
namespace UnityEngine
{
    public sealed class MeshCollider : Collider
    {
    }
}
