/*
 * A ripple that wanders along x within one half of a platform and tells listeners when the player
 * touches it. Its range is taken from the platform collider's bounds at Awake; while Inoffensive
 * it moves at the current speed, picks a random direction every 8 to 15 seconds and turns near the
 * ends. SetState switches between a harmless moving look, a harmful still look and a hidden state
 * with the collider off. OnRippleTriggered fires on each player trigger entry in any state where
 * the collider is on.
 */
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Serialization;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeRippleLogic : MonoBehaviour
    {
        public enum RippleState
        {
            Inoffensive,
            Triggered,
            Hidden
        }

        private enum RippleConstrain
        {
            Left,
            Right
        }

        [SerializeField] private GameObject m_telegraph;
        [SerializeField] private ParticleSystem m_rippleEffect;
        [FormerlySerializedAs("m_innofensiveMat")]
        [SerializeField] private Material harmlessMat;

        [SerializeField] private Material m_harmfulMat;
        
        [SerializeField] private float m_inoffensiveSpeed = 2.0f;
        [SerializeField] private float m_harmfulSpeed = 4.0f;
        
        [SerializeField] private Collider m_platformCollider;
        [SerializeField] private DecalProjector m_projector;
        [SerializeField] private RippleConstrain m_rippleConstrain;

        private Collider m_collider;

        /// <summary>
        /// Margin that keeps the range half a unit off both the platform edge and its center.
        /// </summary>
        private const float HALF_ONE = .5f;
        private const float MIN_DIRECTION_CHANGE_DELAY = 8.0f;
        private const float MAX_DIRECTION_CHANGE_DELAY = 15.0f;
        private const float X_POS_OFFSET = 1.0f;

        private float m_time;
        private float m_nextChange;

        private float m_speed;

        private float m_minX;
        private float m_maxX;

        private int m_direction = 1;
        
        public float InoffensiveSpeed => m_inoffensiveSpeed;
        public float HarmfulSpeed => m_harmfulSpeed;

        /// <summary>
        /// A public delegate field, so any caller may add to or replace it.
        /// </summary>
        public System.Action OnRippleTriggered;
        
        public RippleState State { get; private set; } = RippleState.Inoffensive;

        public void SetSpeed(float speed)
        {
            m_speed = speed;
        }

        private void Awake()
        {
            m_collider = GetComponent<Collider>();

            SetRandomDirection();

            Bounds bounds = m_platformCollider.bounds;
            if (m_rippleConstrain == RippleConstrain.Right)
            {
                // E.g. center x 0 and extents x 10 give 0.5 to 9.5 for Right, and -9.5 to -0.5 for
                // Left.
                m_minX = bounds.center.x + HALF_ONE;
                m_maxX = bounds.center.x + bounds.extents.x - HALF_ONE;
            }
            else
            {
                m_minX = bounds.center.x - bounds.extents.x + HALF_ONE;
                m_maxX = bounds.center.x - HALF_ONE;
            }

            // SetSpeed can replace this; SetState never changes the speed.
            m_speed = m_inoffensiveSpeed;

            m_rippleEffect.GetComponent<ParticleSystemRenderer>().material =
                harmlessMat;
            
        }

        private void OnEnable()
        {
            SetRandomPos();
            m_rippleEffect.Play();
            m_rippleEffect.GetComponent<ParticleSystemRenderer>().material =
                    harmlessMat;
        }

        private void SetRandomPos()
        {
            Vector3 randomPos = transform.position;
            // Spawns a further unit inside the range, e.g. 1.5 to 8.5 for a 0.5 to 9.5 range.
            randomPos.x = Random.Range(m_minX + X_POS_OFFSET, m_maxX - X_POS_OFFSET);
            transform.position = randomPos;
        }

        public void SetState(RippleState rippleState)
        {
            State = rippleState;
            switch (rippleState)
            {
                case RippleState.Inoffensive:
                    m_collider.enabled = true;
                    // Going back to Inoffensive also jumps to a fresh random position.
                    SetRandomPos();
                    m_rippleEffect.Play();
                    m_rippleEffect.GetComponent<ParticleSystemRenderer>().material =
                        harmlessMat;
                    break;
                // Update returns early outside Inoffensive, so a triggered ripple stays where it
                // is.
                case RippleState.Triggered:
                    m_collider.enabled = true;
                    m_rippleEffect.GetComponent<ParticleSystemRenderer>().material =
                        m_harmfulMat;
                    break;
                case RippleState.Hidden:
                    m_collider.enabled = false;
                    m_rippleEffect.Stop();
                    break;
            }
        }

        private void Update()
        {
            if (State != RippleState.Inoffensive) return;
            
            // Seconds since the last pick compared with the random delay drawn then.
            if ((Time.time - m_time) >= m_nextChange)
            {
                SetRandomDirection();
            }
            
            Vector3 movement = transform.position;
            movement.x += m_direction * m_speed * Time.deltaTime;

            // Turns half a unit before each end, and only when heading toward it, so a ripple
            // already past an end still comes back; e.g. with a max of 9.5 it turns once it
            // reaches 9.0 moving right. This frame's step is still applied.
            if((movement.x >= m_maxX - HALF_ONE && m_direction == 1) || (movement.x <= m_minX + HALF_ONE && m_direction == -1))
            {
                m_direction *= -1;
            }
            transform.position = movement;
        }

        private void SetRandomDirection()
        {
            // Integer Random.Range excludes its upper bound, so this is 0 or 1 with even odds.
            int dirVal = Random.Range(0, 2);
            m_direction = dirVal == 0 ? -1 : 1;

            m_time = Time.time;
            m_nextChange = Random.Range(MIN_DIRECTION_CHANGE_DELAY, MAX_DIRECTION_CHANGE_DELAY);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag != "Player") return;
            OnRippleTriggered?.Invoke();
        }
    }
}
