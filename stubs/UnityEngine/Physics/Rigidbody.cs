// Stand-in for UnityEngine.Rigidbody: a body's settings and velocity; nothing is simulated.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
    }
}
