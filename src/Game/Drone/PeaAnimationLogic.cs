/*
 * Feeds the drone's horizontal velocity, measured against its own facing, into two animator blend
 * parameters each frame.
 */
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Drone
{
  public class PeaAnimationLogic : MonoBehaviour
  {
    private static readonly int FORWARD = Animator.StringToHash("Forward");
    private static readonly int LEFT = Animator.StringToHash("Left");

    [SerializeField]
    private Animator m_animator;
    
    [SerializeField]
    private SpringDroneMovementLogic m_droneMovementLogic;

    [SerializeField]
    private float m_maxSpeedX = 5f;
    
    [SerializeField]
    private float m_maxSpeedZ = 5f;
    
    [SerializeField]
    private float m_dampTime = 0.1f;
    
    private void Update()
    {
      var velocity = m_droneMovementLogic.Velocity.XZ();
      float forward = Vector3.Dot(transform.forward.XZ(), velocity);
      // Uses negative right, so movement toward the drone's left gives positive values.
      float left = Vector3.Dot(-transform.right.XZ(), velocity);

      // Clamping then dividing maps speed into -1..1. With max 5, a speed of 7.5 becomes 1 and
      // -2.5 becomes -0.5.
      forward = Mathf.Clamp(forward, -m_maxSpeedZ, m_maxSpeedZ) / m_maxSpeedZ;
      left = Mathf.Clamp(left, -m_maxSpeedX, m_maxSpeedX) / m_maxSpeedX;
      
      // The damp time smooths the parameter toward the new value instead of jumping to it.
      m_animator.SetFloat(FORWARD, forward, m_dampTime, Time.deltaTime);
      m_animator.SetFloat(LEFT, left, m_dampTime, Time.deltaTime);
    }
  }
}
