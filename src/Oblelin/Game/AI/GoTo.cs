/*
 * Base for navmesh movement tasks whose goal comes from a subclass through GetPosition. OnStart
 * sets the first destination; OnUpdate waits on pending paths and links and fails on an invalid
 * path or missing goal. It re-aims when the goal drifts, can fail when the agent is stuck, can
 * nudge the agent away from neighbors, and succeeds within m_stopDistance. RandomOffset,
 * m_minDistance, m_stopDistance, m_steering and m_movementLogic are inherited from MovementTask.
 */
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace Oblelin.Game.AI
{
	public abstract class GoTo : MovementTask
	{
		[SerializeField] private SharedVector3 m_offset = Vector3.zero;
		[SerializeField] private bool          m_stuckDetection;
		/// <summary>
		/// Compared against a squared distance, so a value of 4 re-aims only after the goal drifts
		/// 2 units.
		/// </summary>
		[SerializeField] private float         m_moveOffset               = 1f;
		[SerializeField] private bool          m_avoidNeighbors;
		[SerializeField] private float         m_neighborMaxDistance      = 3.0f;
		[SerializeField] private float         m_neighborAvoidForce       = 1.0f;
		[SerializeField] private float         m_avoidanceLerpSpeed       = 3f;
		/// <summary>
		/// Seconds the agent has spent with exactly zero velocity; reset on start and on any
		/// movement.
		/// </summary>
		private                  float         m_stuckTimer;
		/// <summary>
		/// Smoothed neighbor-avoidance vector carried between updates so the push changes
		/// gradually.
		/// </summary>
		private                  Vector3       m_separation;

		private const float STUCK_TIMER = 1f;
		private const float STUCK_TRESHOLD = 0f;

		protected abstract bool GetPosition(out Vector3 position);

		public override void OnStart()
		{
			base.OnStart();

			m_stuckTimer = 0f;

			if (GetPosition(out var position))
			{
				// Only RandomOffset is added here; m_offset is added from the first OnUpdate
				// onward, which then re-aims if the two differ.
				m_movementLogic.Agent.SetDestinationOrClosest(position + RandomOffset, m_minDistance);
			}

			if (m_avoidNeighbors)
			{
				m_separation = Vector3.zero;
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (m_movementLogic.Agent == null)
			{
				return TaskStatus.Failure;
			}

			if (m_movementLogic.Agent.pathPending || m_movementLogic.OnLink)
			{
				return TaskStatus.Running;
			}

			if (m_movementLogic.Agent.path.status == NavMeshPathStatus.PathInvalid || m_movementLogic.Agent.isPathStale)
			{
				return TaskStatus.Failure;
			}

			if (!GetPosition(out var position))
			{
				return TaskStatus.Failure;
			}

			position += RandomOffset;
			position += m_offset.Value;

			if (Vector3.SqrMagnitude(m_movementLogic.Agent.destination - position) > m_moveOffset)
			{
				m_movementLogic.Agent.SetDestinationOrClosest(position, m_minDistance);
			}

			if (m_stuckDetection)
			{
				// After more than STUCK_TIMER seconds at zero speed, it releases FollowNavmesh and
				// fails the task.
				if (m_movementLogic.Agent.velocity.sqrMagnitude == STUCK_TRESHOLD)
				{
					m_stuckTimer += Time.deltaTime;
				}
				else
				{
					m_stuckTimer = 0;
				}

				if (m_stuckTimer > STUCK_TIMER)
				{
					m_movementLogic.FollowNavmesh = false;
					return TaskStatus.Failure;
				}
			}

			 if (m_avoidNeighbors)
			 {
				// The lerp factor is deltaTime times m_avoidanceLerpSpeed, about 0.05 per frame at
				// 60 fps with speed 3. Agent.Move then displaces the agent directly by the scaled
				// push.
				m_separation =  Vector3.Lerp(m_separation, m_steering.Avoid(m_neighborMaxDistance), Time.deltaTime * m_avoidanceLerpSpeed);
				 m_movementLogic.Agent.Move(m_separation * m_neighborAvoidForce * Time.deltaTime);
			 }

			if (m_movementLogic.Agent.remainingDistance <= m_stopDistance)
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Running;
		}
	}
}
