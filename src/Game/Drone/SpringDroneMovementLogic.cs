/*
 * Moves a drone toward a computed goal with velocity smoothing, keeping its simulated position in
 * m_position apart from the transform. Each mode computes a goal around the follow target (a fixed
 * offset, an orbit, or a communicator offset) or at GoToTarget, then MoveToTarget steps velocity
 * and position. Resolve pushes overlapping drones apart. The transform changes only when
 * UpdateTransform or SetPosition runs, and DronesResolveCollisionLogic calls Resolve and
 * UpdateTransform each LateUpdate.
 */
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class SpringDroneMovementLogic : MonoBehaviour
  {
    public SpringDroneMovementConfig Config { get; set; }
    
    public Transform FollowTarget { private get; set; }
    public Transform GoToTarget { private get; set; }

    private float Radius => Config.Radius;
    private float Weight => Config.Weight;
    private float Acceleration => Config.Acceleration;
    private AnimationCurve AccelerationFactorCurve => Config.AccelerationFactorCurve;

    public Vector3 Velocity => m_velocity;

    private const int MAXIMUM_HITS = 32;
    private readonly RaycastHit[] m_hitBuffer = new RaycastHit[MAXIMUM_HITS];
    private static readonly Quaternion Q90UP = Quaternion.AngleAxis(90f, Vector3.up);
    
    private Vector3 m_velocity = Vector3.zero;
    private Vector3 m_position = Vector3.zero;

    private Vector3 m_targetCenter = Vector3.zero;
    private Vector3 m_targetOffset = Vector3.zero;
    private Vector3 m_targetPosition = Vector3.zero;

    public void SetPosition(Vector3 position)
    {
      m_position = position;
      transform.position = position;
    }
    
    [NMethod]
    public void MoveFollow()
    {
      UpdateFollowTargetPosition();
      MoveToTarget();
    }
    
    [NMethod]
    public void MovePatrol()
    {
      UpdatePatrolPosition();
      MoveToTarget();
    }
    
    [NMethod]
    public void MoveCommunicator()
    {
      UpdateCommunicatorTargetPosition();
      MoveToTarget();
    }
    
    [NMethod]
    public void GoTo()
    {
      if (GoToTarget == null) return;
      UpdateGotoTargetPosition();
      MoveToTarget();
    }

    private void UpdateTargetCenter()
    {
      m_targetCenter = FollowTarget.position + Config.HeightOffset;
      // Adds a sine bob. Magnitude 0.2 and frequency 2 move the center between -0.2 and +0.2
      // units, with a period of pi seconds.
      m_targetCenter.y += Config.FloatingMagnitude * Mathf.Sin(Config.FloatingFrequency * Time.time);
    }

    private void UpdateFollowTargetPosition()
    {
      UpdateTargetCenter();

      // The offset turns with the follow target, so the drone holds a spot in the target's local
      // frame.
      m_targetOffset = FollowTarget.rotation * Config.DroneContainerOffset;
      AvoidEnvironmentCollision();
    }

    private void UpdatePatrolPosition()
    {
      UpdateTargetCenter();

      var diff = Quaternion.AngleAxis(Config.PatrolSpeed * Time.deltaTime, Vector3.up);
      // Turns the previous offset by PatrolSpeed times deltaTime degrees about up, rescaled to the
      // container offset's length; speed 90 at 0.02 s turns 1.8 degrees. The previous offset is
      // whatever the last mode left. A zero offset normalizes to zero and keeps the goal at the
      // center.
      m_targetOffset = diff * m_targetOffset.normalized * Config.DroneContainerOffset.magnitude;
      AvoidEnvironmentCollision();
    }
    
    private void UpdateCommunicatorTargetPosition()
    {
      UpdateTargetCenter();

      m_targetOffset = FollowTarget.rotation * Config.DroneCommunicatorOffset;
      AvoidEnvironmentCollision();
    }

    private void AvoidEnvironmentCollision()
    {
      var radius = 1;
      var direction = m_targetOffset.normalized;
      var magnitude = m_targetOffset.magnitude;

      // Sweeps a sphere of radius 1 from the center along the offset to find obstacles between the
      // target and the goal.
      var hits = Physics.SphereCastNonAlloc(m_targetCenter, radius, direction, m_hitBuffer, magnitude,
        Config.ObstacleMask);

      for (var i = 0; i < hits; i++)
      {
        var hit = m_hitBuffer[i];
        // Skips triggers and hits beyond the current length, so the nearest solid hit wins. An
        // offset of length 3 with hits at 2.5 and 1.2 shrinks to 1.2.
        if (hit.collider.isTrigger || hit.distance >= magnitude) continue;
        magnitude = hit.distance;
      }

      m_targetOffset = magnitude * direction;
      m_targetPosition = m_targetCenter + m_targetOffset;
    }
    
    private void UpdateGotoTargetPosition()
    {
      // Aims straight at the point plus HeightOffset, with no bobbing or obstacle sweep.
      var target = GoToTarget.position + Config.HeightOffset;
      m_targetPosition = target;
    }

    public float GoToTargetDist()
    {
      var difference = transform.position - GoToTarget.position;
      // Measures horizontal distance only.
      difference.y = 0;
      return difference.magnitude;
    }

    public void MoveToTarget()
    {
      var time = Time.deltaTime;
      var differencePosition = m_targetPosition - transform.position;

      // A goal farther than WarpDistanceThreshold is jumped to. Velocity is left unchanged, and
      // the transform follows at the next UpdateTransform. The distance is measured from the
      // transform, not from m_position.
      if (differencePosition.magnitude > Config.WarpDistanceThreshold)
      {
        //Warp
        m_position = m_targetPosition;
        return;
      }

      // Speed scales with the curve evaluated at the current distance, so the curve shapes how the
      // drone slows near the goal.
      var effectiveAcceleration = Acceleration * AccelerationFactorCurve.Evaluate(differencePosition.magnitude);

      // Adds a sideways push: the direction turned 90 degrees about up, times RevolveOffset, so
      // the drone curves around the goal. A goal along +Z with offset 0.5 adds 0.5 toward +X.
      var rotation = Q90UP * differencePosition.normalized * Config.RevolveOffset;
      differencePosition += rotation;

      var targetVelocity = differencePosition.normalized * effectiveAcceleration;

      // A fresh random blend factor on each call varies the smoothing slightly from frame to
      // frame.
      var trueAcceleration = Random.Range(Config.VelocityLerpMin, Config.VelocityLerpMax);
      m_velocity = Vector3.Lerp(m_velocity, targetVelocity, trueAcceleration * time);

      m_position += m_velocity * time;
    }

    public void Resolve(SpringDroneMovementLogic other)
    {
      // The pair uses this drone's Damping.
      Resolve(this, other, Weight, other.Weight, Config.Damping);
    }

    private void Resolve(SpringDroneMovementLogic a, SpringDroneMovementLogic b, float aWeight, float bWeight, float damping)
    {
      float deltaTime = Time.deltaTime;

      var radii = a.Radius + b.Radius;
      // Weights each drone by radius times weight, and each drone moves by the other's share, so
      // the heavier one moves less. Radii 1 and 1 with weights 1 and 3 move a by 3/4 and b by 1/4
      // of the force.
      var weightSum = a.Radius * aWeight + b.Radius * bWeight;

      var positionDifference = a.m_position - b.m_position;
      var diffMagnitude = positionDifference.magnitude;

      if (diffMagnitude > radii) return;

      // Drones at the same position get a zero direction and are not separated.
      var normalizedDifference = positionDifference.normalized;
      // Scales the vertical push after normalizing, using a's config for both drones.
      normalizedDifference.y *= Config.ResolutionYAxisFactor;

      // The force grows with overlap depth. A radii sum of 2 at distance 1.5 with damping 4 gives
      // 2.
      var force = (radii - diffMagnitude) * damping;

      // deltaTime divided by fixedDeltaTime scales the push by frame length relative to one
      // physics step.
      a.m_position += (b.Radius * bWeight / weightSum) * force * deltaTime / Time.fixedDeltaTime * normalizedDifference;
      b.m_position += (a.Radius * aWeight / weightSum) * force * deltaTime / Time.fixedDeltaTime * -normalizedDifference;
    }

    public void UpdateTransform()
    {
      transform.position = m_position;
    }
  }
}
