/*
 * Moves an agent toward a shared target transform as a behavior tree action. If the agent does not
 * start on a flowfield it hands movement to the navmesh agent; otherwise it blends flowfield and
 * flocking steering. OnAwake resolves the movement logic and steering component and makes the
 * navmesh-or-flowfield choice once. OnStart sets up movement and registers the target with
 * FlowfieldManager, and OnEnd unregisters it. Each flowfield update snapshots the position, sums
 * weighted steering vectors, turns the sum into a velocity change capped by MaxForce, and writes
 * the new velocity as manual input.
 */
using System;
using Oblelin.Engine;
using Oblelin.Game.AI.Flowfield;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.AI;
using Steering = Oblelin.Game.AI.SteeringLogic;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

namespace Oblelin.Game.AI
{
	public class Flock : BehaviorDesigner.Runtime.Tasks.Action
	{
		/// <summary>
		/// Distance to the target at or below which the task succeeds; it is compared squared
		/// against the offset to the target.
		/// </summary>
		[SerializeField] private float m_stopDistance = 1.0f;
		/// <summary>
		/// On the flowfield path, lets OnEnd zero the manual input so the agent stops instead of
		/// keeping its last velocity.
		/// </summary>
		[SerializeField] private bool m_stopOnEnd = true;
		/// <summary>
		/// Optional shared movement logic; when its value is null, OnAwake uses the component on
		/// this object instead. Either way it is cast to RootMotionAIMovementLogic.
		/// </summary>
		[SerializeField] private SharedAIMovementLogic m_sharedAIMovementLogic;
		[SerializeField] private BehaviorDesigner.Runtime.SharedTransform m_target;
		[SerializeField] private FlockConfig m_flockConfig;
		/// <summary>
		/// Distance to the target within which a facing error above MAX_TURN_RADIUS_ANGLE triggers
		/// the forced rotation in OnUpdate.
		/// </summary>
		[SerializeField] private float m_turnRadius = 3.0f;
		[SerializeField] private bool m_useWallAvoidance;

		/// <summary>
		/// Accumulator for the summed steering; it is reset to zero at the start of each flowfield
		/// update.
		/// </summary>
		private Unity.Mathematics.float3 m_acceleration = Unity.Mathematics.float3.zero;

		private Steering m_steering;
		private RootMotionAIMovementLogic m_movementLogic;
		/// <summary>
		/// Transform registered with FlowfieldManager in OnStart. It is kept so that GetDirection,
		/// TryGetCell and OnEnd's untrack all use that same transform, even if m_target changes
		/// afterwards.
		/// </summary>
		private Transform m_trackedTarget;
		/// <summary>
		/// Position snapshot taken once per flowfield update. Every steering helper measures from
		/// it, so it must be set before they run.
		/// </summary>
		private Unity.Mathematics.float3 m_currentPosition;

		private const float MIN_SPEED_MULTIPLIER     = 0.75f;
		/// <summary>
		/// Angle in degrees between forward and the direction to the target, beyond which rotation
		/// is forced.
		/// </summary>
		private const float MAX_TURN_RADIUS_ANGLE    = 90.0f;
		/// <summary>
		/// Maximum degrees per update passed to Quaternion.RotateTowards during forced rotation.
		/// </summary>
		private const float MANUAL_ROTATION_SPEEDUP  = 5.0f;


		/// <summary>
		/// Set only in OnAwake, from the position at that moment. It switches OnStart, OnUpdate and
		/// OnEnd between navmesh and flowfield handling for the task's lifetime.
		/// </summary>
		private bool m_fallbackToNavmesh;

		public override void OnAwake()
		{
			if (m_sharedAIMovementLogic.Value == null)
			{
				m_movementLogic = GetComponent<RootMotionAIMovementLogic>();
			}
			else
			{
				m_movementLogic = (RootMotionAIMovementLogic)m_sharedAIMovementLogic.Value;
			}

			m_steering = gameObject.GetComponent<Steering>();

			// Without a manager, or off its grid, the flowfield calls would have nothing to query,
			// so the task commits to the navmesh instead.
			if (FlowfieldManager.Instance == null || !FlowfieldManager.Instance.IsOnFlowfield(transform.position))
			{
				m_fallbackToNavmesh = true;
			}
		}

		public override void OnStart()
		{
			// In navmesh mode, the movement logic follows its agent and handles rotation itself.
			if (m_fallbackToNavmesh)
			{
				m_movementLogic.FollowNavmesh  = true;
				m_movementLogic.UpdateRotation = true;
				m_movementLogic.Run            = true;
				return;
			}

			// Clears leftover manual input and steering so the first flowfield update starts from
			// rest.
			m_movementLogic.FollowNavmesh = false;
			m_movementLogic.ManualInput     = Vector3.zero;
			m_steering.Steer(Vector2.zero);
			m_movementLogic.Run           = true;
			// Registration must happen before OnUpdate, because GetDirection and TryGetCell are
			// keyed by the tracked target.
			FlowfieldManager.Instance.TrackTarget(m_target.Value, transform);
			m_trackedTarget = m_target.Value;
		}

		/// <summary>
		/// Probes the flowfield cell one step of flowfieldDir ahead. Since Pathfinding already
		/// scaled the direction by RunSpeed, a unit direction with RunSpeed 4 probes 4 units ahead.
		/// On an obstacle cell it steers away from a point offset half a cell on x and z; otherwise
		/// it returns zero.
		/// </summary>
		private float3 AvoidWalls(float3 flowfieldDir)
		{
			float halfCellSize = FlowfieldManager.Instance.Settings.CellSize * 0.5f;

			float3 futurePos = m_currentPosition + flowfieldDir;

			if (FlowfieldManager.Instance.TryGetCell(m_trackedTarget, futurePos, out var cell) && cell.IsObstacle)
			{
				// The z offset is built from futurePos.z, the depth axis.
				return Steer(AvoidObstacle(new float3(futurePos.x + halfCellSize, 0, futurePos.z + halfCellSize), m_flockConfig.WallCellRadius));
			}

			return float3.zero;
		}

		/// <summary>
		/// Returns the flowfield direction at the agent's current position toward the tracked
		/// target, scaled to RunSpeed by Steer.
		/// </summary>
		private float3 Pathfinding()
		{
			var flowfieldDir = (float3)FlowfieldManager.Instance.GetDirection(m_trackedTarget, transform.position);
			return Steer(flowfieldDir);
		}

		/// <summary>
		/// A null target fails and being within stop distance succeeds, in both modes. In navmesh
		/// mode it waits on pending paths and links, fails on an invalid or stale path, and
		/// otherwise re-aims at the target every update.
		/// </summary>
		public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
		{
			if (m_target.Value == null)
			{
				return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
			}

			var dist = m_target.Value.position - transform.position;

			if (Vector3.SqrMagnitude(dist) <= m_stopDistance * m_stopDistance)
			{
				return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
			}

			if (m_fallbackToNavmesh)
			{
				if (m_movementLogic.Agent.pathPending || m_movementLogic.OnLink)
				{
					return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
				}

				if (m_movementLogic.Agent.path.status == NavMeshPathStatus.PathInvalid || m_movementLogic.Agent.isPathStale)
				{
					return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
				}

				m_movementLogic.Agent.SetDestinationOrClosest(m_target.Value.position);
				return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
			}

			// The snapshot must precede Pathfinding, AvoidWalls and the other helpers, which all
			// read m_currentPosition.
			m_currentPosition = transform.position;
			m_acceleration    = Unity.Mathematics.float3.zero;

			float3 flowfieldDir = Pathfinding();

			float3 swarmForce  = float3.zero;
			float3 wallAvoid   = AvoidWalls(flowfieldDir);
			float3 playerAvoid = AvoidPlayer();

			var neighbors = m_steering.Neighbors;
			// Flock forces run only when the neighbor list holds more than one entry.
			// ApplySwarmForces separately skips the entry carrying this unit's own index.
			if (neighbors.Length > 1)
			{
				swarmForce  = ApplySwarmForces(neighbors) * m_flockConfig.FlockingWeight;
				m_acceleration += AvoidNeighborObstacles(neighbors) * m_flockConfig.NeighborObstacleWeight;
			}

			var velocity = (float3)m_movementLogic.RootVelocity;

			m_acceleration += flowfieldDir * m_flockConfig.FlowFieldWeight;
			m_acceleration += swarmForce   * m_flockConfig.FlockingWeight;
			m_acceleration += wallAvoid    * m_flockConfig.WallAvoidanceWeight;
			m_acceleration += playerAvoid  * m_flockConfig.PlayerAvoidanceWeight;

			// The weighted sum becomes a desired velocity of length RunSpeed, and the current root
			// velocity is subtracted to get a change capped at MaxForce. For example, RunSpeed 4,
			// desired (4,0,0) and velocity (0,0,2) give a change of (4,0,-2), length about 4.47,
			// clamped to (3.58,0,-1.79) with MaxForce 4.
			m_acceleration  =  math.normalizesafe(m_acceleration) * m_movementLogic.RunSpeed;
			m_acceleration -= velocity;
			m_acceleration =  Float3Util.ClampLength(m_acceleration, m_flockConfig.MaxForce);

			// Continuing the example, (0,0,2) plus the change gives (3.58,0,0.21), which is under
			// RunSpeed and so is not clamped again.
			velocity = Float3Util.ClampLength(velocity + m_acceleration, m_movementLogic.RunSpeed);

			//Stiff rotation
			if (Vector3.Angle(transform.forward, dist) > MAX_TURN_RADIUS_ANGLE && Vector3.SqrMagnitude(dist) <= m_turnRadius * m_turnRadius)
			{
				// Turns at most MANUAL_ROTATION_SPEEDUP degrees per update toward the target
				// direction, so a close target behind the agent is faced gradually.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.FromToRotation(Vector3.forward, dist.normalized), MANUAL_ROTATION_SPEEDUP);
			}

			// The velocity is handed to the movement logic as manual input rather than moving the
			// transform directly.
			m_movementLogic.ManualInput = (Vector3)velocity;

			return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
		}

		/// <summary>
		/// Predicts a point ahead of the agent along its steering velocity, at distance
		/// speed/RunSpeed; speed 2 with RunSpeed 4 gives 0.5 units. If the target lies within
		/// PlayerAvoidanceRadius of that point or of the second probe t, it steers away from the
		/// target at RunSpeed; otherwise it returns zero.
		/// </summary>
		private float3 AvoidPlayer()
		{
			float3 targetPos = m_target.Value.position;
			float3 currentVelocity  = m_steering.Velocity;
			float3 velocityDir      = math.normalizesafe(currentVelocity);
			float  timeToImpact     = math.length(currentVelocity) / m_movementLogic.RunSpeed;
			float3 predictedTarget  = m_currentPosition + velocityDir * timeToImpact;
			float3 t = predictedTarget * 0.5f;
			float radius = m_flockConfig.PlayerAvoidanceRadius * m_flockConfig.PlayerAvoidanceRadius;
			if (math.lengthsq(targetPos - predictedTarget) <= radius ||
			    math.lengthsq(targetPos - t) <= radius)
			{
				float3 diff = predictedTarget - targetPos;
				return Steer(math.normalizesafe(diff));
			}

			return float3.zero;
		}

		/// <summary>
		/// Averages AvoidObstacle results over neighbors flagged as obstacles, then normalizes the
		/// average and scales it to RunSpeed. It returns zero when no neighbor is an obstacle, or
		/// when every result was zero.
		/// </summary>
		private float3 AvoidNeighborObstacles(NativeList<SteeringUnit> neighbors)
		{
			float3 centerAvg = float3.zero;
			int centerAvgCount = 0;
			for (var i = 0; i < neighbors.Length; i++)
			{
				SteeringUnit n = neighbors[i];
				if (n.Obstacle)
				{
					centerAvg += AvoidObstacle(n.Position, m_flockConfig.NeighborObstacleRadius);
					centerAvgCount++;
				}
			}

			if (centerAvgCount == 0)
			{
				return float3.zero;
			}

			return Steer(math.normalizesafe(centerAvg / centerAvgCount));
		}

		/// <summary>
		/// Uses the same look-ahead as AvoidPlayer. It returns an unscaled unit vector from the
		/// obstacle toward the predicted point when either probe is within radius, and zero
		/// otherwise; callers scale the result.
		/// </summary>
		private float3 AvoidObstacle(float3 position, float radius)
		{
			float3 currentVelocity = m_steering.Velocity;
			float3 velocityDir     = math.normalizesafe(currentVelocity);
			float  timeToImpact    = math.length(currentVelocity) / m_movementLogic.RunSpeed;

			float3 predictedObstacle = m_currentPosition + velocityDir * timeToImpact;
			float3 t = predictedObstacle * 0.5f;
			float radiusSq = radius * radius;
			if (math.lengthsq(position - predictedObstacle) <= radiusSq ||
			    math.lengthsq(position - t) <= radiusSq)
			{
				return math.normalizesafe(predictedObstacle - position);
			}

			return float3.zero;
		}

		/// <summary>
		/// In navmesh mode it only releases FollowNavmesh. On the flowfield path, the
		/// null-conditional lets untracking be skipped if the manager is already gone.
		/// </summary>
		public override void OnEnd()
		{
			if (m_fallbackToNavmesh)
			{
				m_movementLogic.FollowNavmesh = false;
				return;
			}

			FlowfieldManager.Instance?.UntrackTarget(m_trackedTarget, transform);

			if (m_stopOnEnd)
			{
				m_movementLogic.ManualInput = Vector3.zero;
			}
		}

		/// <summary>
		/// Builds separation, cohesion and alignment from neighbors other than itself and players,
		/// flattened to the horizontal plane. It returns zero when none qualify.
		/// </summary>
		private float3 ApplySwarmForces(NativeList<SteeringUnit> neighbors)
		{
			float3 swarmCenter       = float3.zero;
			float3 centerAvg         = float3.zero;
			float3 directionAvg      = float3.zero;

			int centerAvgCount = 0;
			int swarmCenterCount = 0;

			int length = neighbors.Length;
			for (var i = 0; i < length; i++)
			{
				SteeringUnit neighbor = neighbors[i];
				if (neighbor.Index == m_steering.GetIndex() || neighbor.IsPlayer)
				{
					continue;
				}
				float3 dir = (neighbor.Position - m_currentPosition);
				dir.y = 0;
				float sqrMagnitude = math.lengthsq(dir);
				// A neighbor at the same horizontal spot is skipped, which also keeps the division
				// by its distance below from hitting zero.
				if (sqrMagnitude <= 0.0f)
				{
					continue;
				}
				swarmCenter   += neighbor.Position;
				directionAvg  += neighbor.Velocity;
				swarmCenterCount++;
				// Obstacle neighbors still count toward the center and the average velocity, but
				// not toward separation.
				if (!neighbor.Obstacle)
				{
					dir /= Mathf.Sqrt(sqrMagnitude);
					centerAvg += dir;
					centerAvgCount++;
				}
			}

			if (swarmCenterCount == 0)
			{
				return float3.zero;
			}

			swarmCenter    /= swarmCenterCount;
			swarmCenter.y = 0;
			directionAvg   /= swarmCenterCount;
			directionAvg.y = 0;
			float3 alignment = math.normalizesafe(directionAvg);
			if (centerAvgCount > 0)
			{
				centerAvg /= centerAvgCount;
				// Separation is the negated mean of the unit directions to the neighbors. For
				// example, neighbors along +x and +z average to (0.5,0,0.5), which gives
				// (-0.71,0,-0.71).
				centerAvg =  -1.0f * math.normalizesafe(centerAvg);
			}

			float3 separation = Steer(centerAvg);
			float3 cohesion = Seek(swarmCenter);
			float3 flockCenterSteering = Steer(alignment);

			var swarmForces = separation * m_flockConfig.SeparationWeight +
			              cohesion   * m_flockConfig.CohesionWeight +
			              flockCenterSteering      * m_flockConfig.AlignmentWeight;

			return swarmForces;
		}

		/// <summary>
		/// Returns the horizontal direction to target at RunSpeed, or zero when already there.
		/// </summary>
		private float3 Seek(float3 target)
		{
			var f     = target - m_currentPosition;
			f.y = 0;
			float3 dir = math.normalizesafe(f);
			return Steer(dir);
		}

		/// <summary>
		/// Scales a direction to RunSpeed, so every steering term shares one magnitude before the
		/// configured weights apply.
		/// </summary>
		private float3 Steer(float3 dir)
		{
			return dir * m_movementLogic.RunSpeed;
		}
	}
}
