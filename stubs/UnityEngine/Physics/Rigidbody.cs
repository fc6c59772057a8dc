// Stand-in for UnityEngine.Rigidbody: a body's settings and velocity; forces are taken and nothing is simulated; position and rotation are its transform's.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// Moves the transform at once; Unity moves the body at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;

        /// <summary>
        /// Empty here; Unity accelerates the body by the force.
        /// </summary>
        public void AddForce(Vector3 force)
        {
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
        }

        public void ResetCenterOfMass()
        {
        }
    }
}
