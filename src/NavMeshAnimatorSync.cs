/*
 * Drives an Animator float parameter from the NavMeshAgent's velocity relative to its configured
 * speed, writing only when the value changes.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof (Animator))]
[RequireComponent(typeof(NavMeshAgent))]
public class NavMeshAnimatorSync : MonoBehaviour
{
    NavMeshAgent m_agent;
    Animator m_animator;
    int m_parameterHash;

    [SerializeField] private string m_moveParameterName = "Speed";

    private float m_speed = float.PositiveInfinity;

    void Awake()
    {
        m_agent = GetComponent<NavMeshAgent>();
        m_animator = GetComponent<Animator>();
        m_parameterHash = Animator.StringToHash(m_moveParameterName);
    }

    void Update()
    {
        // This is a ratio of squares: velocity 2 at speed 4 gives 0.25, not 0.5. The infinite
        // starting m_speed makes the first frame always write.
        var speed = m_agent.velocity.sqrMagnitude / (m_agent.speed * m_agent.speed);
    
        if (speed != m_speed)
        {
            m_speed = speed;
            m_animator.SetFloat(m_parameterHash, speed);
        }
    }
}
