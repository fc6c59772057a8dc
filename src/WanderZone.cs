/*
 * Holds an inspector-set wander radius on a GameObject, read through Radius.
 */
using UnityEngine;

public class WanderZone : MonoBehaviour
{
    [SerializeField] private float m_radius;
    
    public float Radius => m_radius;

}
