/*
 * Moves a boss tentacle by driving its parent transform through five behaviours, set from outside
 * through SetTentacleBehaviour and advanced internally. The transition states ease the parent to a
 * stored slam or sweep position and report completion to HyperCubeLogic. Slam swings the parent
 * left and right around the slam position and dives on request. Sweep rotates it 90 degrees each
 * way and reports when it is done. Touching the Player in Slam or Sweep deals damage, and in Slam
 * any contact sends the tentacle back up.
 */
using UnityEngine;

public class TentacleLogic : MonoBehaviour
{
    [SerializeField] private TentacleBehaviour m_tentacleBehaviour = TentacleBehaviour.Sweep;
    [SerializeField] private Vector3 m_slamPosition;
    [SerializeField] private Vector3 m_sweepPosition;
    [SerializeField] private TentacleSweepDirection m_tentacleSweepDirection = TentacleSweepDirection.Right;
    [SerializeField] private TentacleDirection m_tentacleDirection;

    public HyperCubeLogic HyperCubeLogic => m_hyperCubeLogic;
    
    /// <summary>
    /// Distance at which a transition snaps to its target; also the world height at which a slam
    /// dive turns back up.
    /// </summary>
    private const float DISTANCE_REQUIREMENT = 1f;

    private TentacleDirection m_currentDirection;
    private TentacleDirection m_prevDirection;

    /// <summary>
    /// Per-frame steps, not scaled by frame time: 0.05 sideways within ±4 of the slam X, and 0.4
    /// vertically.
    /// </summary>
    private const float HORIZONTAL_SPEED = 0.05f;
    private const float HORIZONTAL_OFFSET = 4f;
    private const float VERTICAL_SPEED = 0.4f;

    private TentacleSweepDirection m_currentSweepDirection;

    private const float TENTACLE_SWEEP_TARGET_ANGLE = 90f;
    private const float TENTACLE_SWEEP_SPEED = 1f;
    /// <summary>
    /// Counts direction reversals in a sweep. The sweep ends when this reaches two, so
    /// ResetSweepCounter must be called before the next sweep.
    /// </summary>
    private int m_tentacleSweepCounter;
    private const int MAX_SWEEPS = 2;
    
    /// <summary>
    /// Degrees turned in the current sweep direction; reset to 0 on each reversal.
    /// </summary>
    private float m_angle = 0f;

    private HyperCubeLogic m_hyperCubeLogic;
    
    private Oblelin.Game.AI.DamageDealer m_damageDealer;

    private void Start()
    {
        // The first HyperCubeLogic found in the scene receives the completion callbacks and
        // supplies the phase checked by the trigger.
        m_hyperCubeLogic = FindObjectOfType<HyperCubeLogic>();
        m_currentDirection = m_tentacleDirection;
        m_damageDealer = GetComponent<Oblelin.Game.AI.DamageDealer>();
    }

    public void ResetSweepCounter()
    {
        m_tentacleSweepCounter = 0;
    }

    public void SetTentacleBehaviour(TentacleBehaviour tentacleBehaviour)
    {
        m_tentacleBehaviour = tentacleBehaviour;
    }

    public void TriggerSlamAttack()
    {
        // Only Idle or Right is saved as the direction to return to. A slam started during a dive,
        // a climb or a Left swing keeps the previously saved direction.
        if (m_currentDirection == TentacleDirection.Idle || m_currentDirection == TentacleDirection.Right)
        {
            m_prevDirection = m_currentDirection;
        }
        
        m_currentDirection = TentacleDirection.Down;
    }

    public void TriggerSweepAttack()
    {
        // Starts from the configured side; it only has an effect while the behaviour is Sweep.
        m_currentSweepDirection = m_tentacleSweepDirection;
    }

    private void Update()
    {
        switch (m_tentacleBehaviour)
        {
            case TentacleBehaviour.Idle:
                break;
            case TentacleBehaviour.Slam:
                UpdateTentacleSlamBehaviour();
                break;
            case TentacleBehaviour.Sweep:
                UpdateTentacleSweepBehaviour();
                break;
            case TentacleBehaviour.TransitionToSlam:
                UpdateTransitionToSlamBehaviour();
                break;
            case TentacleBehaviour.TransitionToSweep:
                UpdateTransitionToSweepBehaviour();
                break;
        }
    }

    private void UpdateTransitionToSlamBehaviour()
    {
        // Each frame covers a Time.deltaTime fraction of the remaining distance, so the motion
        // slows as it nears the target; at 60 fps that is about 1.7% per frame.
        transform.parent.position = Vector3.Lerp(transform.parent.position, m_slamPosition, Time.deltaTime);

        // Snaps once within one unit, which skips the slow tail of the lerp; the sideways swing
        // then restarts from the configured direction.
        if (Vector3.Distance(transform.parent.position, m_slamPosition) < DISTANCE_REQUIREMENT)
        {
            transform.parent.position = m_slamPosition;
            m_tentacleBehaviour = TentacleBehaviour.Slam;
            m_currentDirection = m_tentacleDirection;
            m_hyperCubeLogic.OnTransitionToSlamCompleted();
        }
    }

    private void UpdateTransitionToSweepBehaviour()
    {
        transform.parent.position = Vector3.Lerp(transform.parent.position, m_sweepPosition, Time.deltaTime);

        if (Vector3.Distance(transform.parent.position, m_sweepPosition) < DISTANCE_REQUIREMENT)
        {
            transform.parent.position = m_sweepPosition;
            m_tentacleBehaviour = TentacleBehaviour.Sweep;
            m_hyperCubeLogic.OnTransitionToSweepCompleted();
        }
    }

    private void UpdateTentacleSlamBehaviour()
    {
        switch (m_currentDirection)
        {
            case TentacleDirection.Idle:
                break;
            case TentacleDirection.Left:
                // Translate steps along the parent's local X, while the turnaround compares world
                // X against the slam X minus 4.
                transform.parent.Translate(-HORIZONTAL_SPEED, 0, 0);
                if (transform.parent.position.x <= m_slamPosition.x - HORIZONTAL_OFFSET)
                {
                    m_currentDirection = TentacleDirection.Right;
                }

                break;
            case TentacleDirection.Right:
                transform.parent.Translate(HORIZONTAL_SPEED, 0, 0);
                if (transform.parent.position.x >= m_slamPosition.x + HORIZONTAL_OFFSET)
                {
                    m_currentDirection = TentacleDirection.Left;
                }

                break;
            case TentacleDirection.Down:
                // Dives until world Y reaches 1 or less, or until OnTriggerEnter switches the
                // direction to Up.
                transform.parent.Translate(0, -VERTICAL_SPEED, 0);
                if (transform.parent.position.y <= DISTANCE_REQUIREMENT)
                {
                    m_currentDirection = TentacleDirection.Up;
                }

                break;
            case TentacleDirection.Up:
                transform.parent.Translate(0, VERTICAL_SPEED, 0);
                // Back at slam height, the swing resumes in the direction saved by
                // TriggerSlamAttack.
                if (transform.parent.position.y >= m_slamPosition.y)
                {
                    m_currentDirection = m_prevDirection;
                }

                break;
        }
    }

    private void UpdateTentacleSweepBehaviour()
    {
        // Trace from Right: after 90 frames the angle reaches -90, and the reversal sets Left,
        // counter 1 and angle 0; the Left block then runs in the same frame. After a further 90
        // degrees the reversal sets Right, counter 2 and angle 0, and the final check ends the
        // sweep at the starting rotation.
        if (m_currentSweepDirection == TentacleSweepDirection.Right)
        {
            if (m_angle > -TENTACLE_SWEEP_TARGET_ANGLE)
            {
                transform.parent.Rotate(Vector3.up, -TENTACLE_SWEEP_SPEED);
                m_angle += -TENTACLE_SWEEP_SPEED;
            }
            else
            {
                m_currentSweepDirection = TentacleSweepDirection.Left;
                m_angle = 0;
                m_tentacleSweepCounter++;
            }
        }

        if (m_currentSweepDirection == TentacleSweepDirection.Left)
        {
            if (m_angle < TENTACLE_SWEEP_TARGET_ANGLE)
            {
                transform.parent.Rotate(Vector3.up, TENTACLE_SWEEP_SPEED);
                m_angle += TENTACLE_SWEEP_SPEED;
            }
            else
            {
                m_currentSweepDirection = TentacleSweepDirection.Right;
                m_angle = 0;
                m_tentacleSweepCounter++;
            }
        }

        // The ±1 window accepts the frame right after a reversal, when the angle has just been
        // reset to 0.
        if (m_currentSweepDirection != TentacleSweepDirection.Idle
            && m_tentacleSweepCounter == MAX_SWEEPS
            && m_angle <= TENTACLE_SWEEP_SPEED
            && m_angle >= -TENTACLE_SWEEP_SPEED)
        {
            m_currentSweepDirection = TentacleSweepDirection.Idle;
            m_hyperCubeLogic.OnSweepCompleted();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // In Slam, any collider entering sets the direction to Up, which returns to the saved
        // direction once the tentacle is at slam height; only Player colliders take damage.
        if (m_tentacleBehaviour == TentacleBehaviour.Slam)
        {
            m_currentDirection = TentacleDirection.Up;

            if (other.tag.Equals("Player"))
            {
                m_damageDealer.DealTo(other, default);
            }
        }
        else if (m_tentacleBehaviour == TentacleBehaviour.Sweep)
        {
            if (other.tag.Equals("Player"))
            {
                m_damageDealer.DealTo(other, default);
            }
        }
    }
}
