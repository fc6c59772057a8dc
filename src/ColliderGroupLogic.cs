/*
 * Counts open overlaps with one tracked collider. Entering the same collider adds one, and
 * entering another replaces the tracked collider and restarts the count at 1. Exits from untracked
 * colliders are ignored, and a count of zero clears both the target and DodgedMechanism.
 */
using UnityEngine;

public class ColliderGroupLogic : MonoBehaviour
{
    private int m_overlapCount = 0;
    private Collider m_target;
    public int OverlapCount => m_overlapCount;
    public Collider Target => m_target;

    private bool m_dodgedMechanism = false;
    public bool DodgedMechanism { get { return m_dodgedMechanism; } set { m_dodgedMechanism = value; } }

    public void EnterCollider(Collider target)
    {
        if (m_target == target)
        {
            m_overlapCount++;
        }
        else
        {
            m_target = target;
            m_overlapCount = 1;
        }
    }

    public void ExitCollider(Collider target)
    {
        if (m_target == target)
        {
            m_overlapCount--;
            if(m_overlapCount == 0)
            {
                m_dodgedMechanism = false;
                m_target = null;
            }
        }
    }
}
