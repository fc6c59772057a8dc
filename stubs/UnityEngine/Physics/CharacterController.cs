// Stand-in for UnityEngine.CharacterController: a capsule mover; Move applies the motion to the transform with no collisions.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
