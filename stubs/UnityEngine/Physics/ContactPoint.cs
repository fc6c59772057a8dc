// Stand-in for UnityEngine.ContactPoint: one contact of a collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
    }
}
