// Stand-in for UnityEngine.Collider: a collision shape; nothing collides here.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
