/*
 * Camera drone that registers with the graph processor while active. It switches to patrol once
 * the owner has stood still longer than Config.AfkTime, and returns to normal as soon as the owner
 * moves.
 */
using Engine.NGraph.Runtime;
using Game.Drone.Models;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class SpringCameraDroneLogic : BaseSpringDroneLogic<SpringCameraDroneConfig, SpringCameraDroneModel>
  {
    private const float AFK_DISTANCE_THRESHOLD = 0.01f;
    
    private Vector3 m_ownerPosition = Vector3.zero;
    private float m_afkTimer;

    public override void Activate()
    {
      base.Activate();
      NTarget.Add(m_droneProcessor, this);
      IsActive = true;
    }

    public override void Deactivate()
    {
      // Guards repeated calls, so base teardown and processor removal run once per activation.
      if (!IsActive) return;
      
      base.Deactivate();
      NTarget.Remove(m_droneProcessor, this);
      IsActive = false;
    }

    public void FixedUpdate()
    {
      var pos = Owner.Value.transform.position;
      // Compares squared distance per physics step. The 0.01 threshold therefore means movement
      // under 0.1 units between steps counts as standing still.
      var distance = (m_ownerPosition - pos).sqrMagnitude;
      m_ownerPosition = pos;

      if (distance < AFK_DISTANCE_THRESHOLD)
      {
        m_afkTimer += Time.deltaTime;
        if (m_afkTimer > Config.AfkTime) EnablePatrol();
        return;
      }
      
      m_afkTimer = 0;
      DisablePatrol();
    }

    public void EnablePatrol() => DroneState = DroneState.Patrol;

    public void DisablePatrol() => DroneState = DroneState.Normal;
  }
}
