// Stand-in for UnityEngine.CharacterController: an upright capsule mover; Move applies the motion to the transform with no collisions.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private float m_Radius = 0.5f;
        [SerializeField]
        private float m_Height = 2f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector3 velocity { get; private set; }

        internal override Vector3 LocalCenter => center;

        internal override Vector3 WorldSize()
        {
            Vector3 scale = transform.lossyScale;
            float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            return new Vector3(diameter, Mathf.Max(height * Mathf.Abs(scale.y), diameter), diameter);
        }

        /// <summary>
        /// Returns nothing here, whereas Unity's Move returns CollisionFlags that tell which sides
        /// touched something.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
