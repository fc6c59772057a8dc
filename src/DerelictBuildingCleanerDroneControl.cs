/*
 * Fires the same trigger on every configured animator to expand, spawn or despawn the drone, so
 * all of them change state together.
 */
using UnityEngine;

public class DerelictBuildingCleanerDroneControl : MonoBehaviour
{
    [SerializeField]
    Animator[] m_animators;

    public void ExpandDrone()
    {
        for (int i = 0; i < m_animators.Length; i++)
        {
            m_animators[i].SetTrigger("Expand");
        }
    }

    public void SpawnDrone()
    {
        for (int i = 0; i < m_animators.Length; i++)
        {
            // Trigger names must match the animator parameter names exactly as written.
            m_animators[i].SetTrigger("Spwan");
        }
    }

    public void DeSpawnDrone()
    {
        for (int i = 0; i < m_animators.Length; i++)
        {
            m_animators[i].SetTrigger("DeSpwan");
        }
    }
}
