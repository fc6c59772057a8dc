// Stand-in for UnityEngine.SphereCollider: a sphere collision shape.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
    }
}
