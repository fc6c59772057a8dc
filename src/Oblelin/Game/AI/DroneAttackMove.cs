/*
 * Behavior-tree action that keeps a drone closing in on a target along the flat line between them.
 * It stops short of the target by a set radius, turns the body directly toward the target, and
 * adds smoothed neighbor avoidance through the navmesh agent. It never succeeds on its own: it
 * runs until the target is null, which gives Failure, or until the tree ends it. OnStart takes
 * rotation away from the movement logic and starts the agent; OnEnd stops it again.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace Oblelin.Game.AI
{
	[TaskCategory("Drone Anomaly")]
	public class DroneAttackMove : Action
	{
		[SerializeField] private SharedFloat m_radiusAroundTarget = 7f;
		[SerializeField] private SharedTransform m_target;
		[SerializeField] private float m_rotationSpeed = 1000f;
		[SerializeField] private float m_neighborAvoidanceForce = 2f;
		[SerializeField] private float m_avoidanceMaxDistance = 3.5f;
		[SerializeField] private float m_avoidanceLerpSpeed = 3f;
		[SerializeField] private SharedAIMovementLogic m_sharedMovementLogic;

		private AIMovementLogic m_movementLogic;
		private Vector3 m_dir;
		private Vector3 m_separation;

		private const float SAFE_OFFSET = 1f;
		
		public override void OnAwake()
		{
			m_movementLogic = m_sharedMovementLogic.Value;
		}

		public override void OnStart()
		{
			base.OnStart();

			m_movementLogic.UpdateRotation = false;
			m_movementLogic.Agent.isStopped = false;
			m_movementLogic.Agent.updatePosition = true;
			m_separation = Vector3.zero;
		}

		public override TaskStatus OnUpdate()
		{
			if (m_target.Value == null)
			{
				return TaskStatus.Failure;
			}

			m_dir = (m_target.Value.position - transform.position).XZ().normalized;
			// The destination lies on the drone's side of the target: a radius of 7 plus the
			// 1-unit offset puts it 8 units from the target, on the line back toward the drone.
			m_movementLogic.Agent.destination = m_target.Value.position + -m_dir * (m_radiusAroundTarget.Value + SAFE_OFFSET);

			// The body turns at m_rotationSpeed degrees per second; UpdateRotation was disabled in
			// OnStart, so the movement logic does not override it.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, 
				Quaternion.LookRotation(m_dir), Time.deltaTime * m_rotationSpeed);
			
			AvoidNeighbors();
			
			return TaskStatus.Running;
		}

		private void AvoidNeighbors()
		{
			// Lerp smooths the avoidance vector with a factor of deltaTime × m_avoidanceLerpSpeed,
			// about 0.05 per frame at 60 fps with the default 3. The agent is then pushed by it,
			// on top of its path movement.
			m_separation = Vector3.Lerp(m_separation, m_movementLogic.SteeringLogic.Avoid(m_avoidanceMaxDistance), Time.deltaTime * m_avoidanceLerpSpeed);
			m_movementLogic.Agent.Move(m_separation * m_neighborAvoidanceForce * Time.deltaTime);
		}

		public override void OnEnd()
		{
			base.OnEnd();
			
			// NavMeshAgent destination and isStopped can only be set while the agent is on a
			// NavMesh, so a drone that is off it is left as it is.
			if (m_movementLogic.Agent.isOnNavMesh)
			{
				m_movementLogic.Agent.destination = transform.position;
				m_movementLogic.Agent.isStopped = true;
				m_movementLogic.UpdateRotation = true;
			}
		}
	}
}
