/*
 * A trigger volume that caps how high a drone may fly while inside it. Trigger enter and exit
 * register and unregister the limiter with the drone's DroneMovementLogic, which calls
 * GetHeightLimit on each smooth move. The cap is full near the middle of the box along the pass
 * axis and fades back to the normal fly height toward its ends.
 */
using UnityEngine;

namespace Game.Drone
{
    [RequireComponent(typeof(BoxCollider))]
    public class DroneHeightLimiter : MonoBehaviour
    {
        private enum Axis
        {
            ForwardZ,
            RightX,
        }

        [Tooltip("Which axis does the drone pass through this limiter?")]
        [SerializeField] private Axis m_passAxis;

        [SerializeField] private float m_heightLimit;

        [Range(0f, 1f)]
        [SerializeField]
        [Tooltip("The normalized area of fading")]
        private float m_fadeAreaRatio = 1f;

        private BoxCollider m_collider;

        private void Awake()
        {
            m_collider = GetComponent<BoxCollider>();
            // Forced to be a trigger so the enter and exit callbacks fire instead of blocking the
            // drone.
            m_collider.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Drone")) other.GetComponent<DroneMovementLogic>().AddHeightLimiter(this);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Drone")) other.GetComponent<DroneMovementLogic>().RemoveHeightLimiter(this);
        }
        
        public float GetHeightLimit(Vector3 position, float flyHeight)
        {
            // Absolute distance from the collider centre along the pass axis, ignoring height.
            float distance = Mathf.Abs(Vector3.Dot(new Vector3(transform.position.x + m_collider.center.x - position.x, 0f,
                transform.position.z + m_collider.center.z - position.z), m_passAxis == Axis.ForwardZ ? transform.forward : transform.right));
            
            float halfLength = m_passAxis == Axis.ForwardZ ? (m_collider.size.z * 0.5f * transform.lossyScale.z) : (m_collider.size.x * 0.5f * transform.lossyScale.x);
            // With half length 10 and fade ratio 0.5, distance 2 gives alpha -0.3 and Lerp clamps
            // to the full cap. Distance 8 gives alpha 0.3 and t 0.6, 60% of the way back to
            // flyHeight. Distance 10 gives t 1, which means no cap.
            float alpha = distance / halfLength - (1 - m_fadeAreaRatio);
            
            if (distance <= 0f)
            {
                return Mathf.Min(m_heightLimit, flyHeight);
            }

            return Mathf.Lerp(Mathf.Min(flyHeight, m_heightLimit), flyHeight, alpha / m_fadeAreaRatio);
        }
    }
}
