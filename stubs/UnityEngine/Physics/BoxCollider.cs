// Stand-in for UnityEngine.BoxCollider: a box collision shape.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
    }
}
