/*
 * Stores inspector-set patrol waypoints.
 */
using UnityEngine;


public class PatrolPath : MonoBehaviour
{
    [SerializeField] private Vector3[] m_waypoints;

    public Vector3[] Waypoints => m_waypoints;


    /// <summary>
    /// Suggests a new waypoint: the object's position, one unit ahead of it, or one unit past the
    /// last waypoint along the last segment.
    /// </summary>
    private Vector3 OnNewWayPoint()
    {
        if (m_waypoints.Length == 0)
        {
            return transform.position;
        }
        if (m_waypoints.Length == 1)
        {
            return transform.position + transform.forward;
        }
        return m_waypoints[m_waypoints.Length - 1] + (m_waypoints[m_waypoints.Length - 1] - m_waypoints[m_waypoints.Length - 2]).normalized;
    }
}
