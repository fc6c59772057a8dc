/*
 * Turns the drone toward one of four goals: the follow target's orientation, the follow target
 * itself, the combat target point, or the interaction target. Each call sets a goal rotation and a
 * speed, then takes one smoothed step. A goal is therefore reached only over repeated calls.
 */
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class DroneRotateLogic : MonoBehaviour
  {
    public DroneRotateConfig Config { private get; set; }
    public Transform FollowTarget { private get; set; }
    public ITargetProvider TargetProvider { private get; set; }

    private const float ACCEPTABLE_ANGLE = 2f;
    
    private Quaternion m_targetRotation = Quaternion.identity;
    private float m_rotateSpeed;

    private void Rotate()
    {
      // Slerp with factor speed times deltaTime covers a fraction of the remaining angle, so the
      // turn eases out. Speed 5 at 0.02 s covers 10% per call; factors above 1 clamp and snap to
      // the goal.
      this.transform.rotation = Quaternion.Slerp(this.transform.rotation, m_targetRotation, m_rotateSpeed * Time.deltaTime);
    }

    [NMethod]
    public void RotateWithPlayer()
    {
      var dir = -(FollowTarget.position - this.transform.position);
      dir.y = 0;
      // Copies the follow target's full orientation instead of looking along a direction.
      m_targetRotation = FollowTarget.rotation;
      m_rotateSpeed = Config.NormalRotateSpeed;
      Rotate();
    }
    
    [NMethod]
    public void FaceToPlayer()
    {
      var dir = FollowTarget.position - this.transform.position;
      dir.y = 0;
      m_targetRotation = Quaternion.LookRotation(dir);
      m_rotateSpeed = Config.NormalRotateSpeed;
      Rotate();
    }

    [NMethod]
    public void FaceToTarget()
    {
      if (!TargetProvider.GetTarget(out var target)) return;
      
      var dir = target - this.transform.position;
      // Only this mode keeps the vertical component, raised by AimingVerticalOffset, so the drone
      // pitches toward the target. The other modes zero y and turn only about the vertical axis.
      dir.y += Config.AimingVerticalOffset;
      m_targetRotation = Quaternion.LookRotation(dir);
      m_rotateSpeed = Config.CombatRotateSpeed;
      Rotate();
    }

    [NMethod]
    public void FaceToInteractionTarget()
    {
      if (TargetProvider.GetInteractionTarget() == null) return;
      
      var dir = TargetProvider.GetInteractionTarget().position - this.transform.position;
      dir.y = 0;
      m_targetRotation = Quaternion.LookRotation(dir);
      m_rotateSpeed = Config.NormalRotateSpeed;
      Rotate();
    }

    public bool IsFacingInteractionTarget()
    {
      if (TargetProvider.GetInteractionTarget() == null) return false;
      
      var dir = TargetProvider.GetInteractionTarget().position - this.transform.position;
      dir.y = 0;
      var targetRotation = Quaternion.LookRotation(dir);
      // Uses the same flattened direction as FaceToInteractionTarget and reports true within 2
      // degrees. Returns false when there is no interaction target.
      return Quaternion.Angle(transform.rotation, targetRotation) < ACCEPTABLE_ANGLE;
    }
  }
}
