// Stand-in for UnityEngine.CharacterController: a capsule mover; Move applies the motion without collisions.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
    }
}
