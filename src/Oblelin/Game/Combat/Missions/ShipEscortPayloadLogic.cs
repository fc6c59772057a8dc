/*
 * Moves the escorted ship toward its target waypoint with simple steering on the horizontal plane.
 * It turns toward its velocity and bobs vertically around the height it had when the escort
 * started. Each frame it aims at the waypoint, but it brakes in place when the player is too far
 * or an obstacle is ahead, and it slows to arrive when at the waypoint. A separate sphere cast on
 * its own mask answers whether a destructible blocks the way.
 */
using UnityEngine;
using Oblelin.Engine;
using global::Game.AI.Scripts;

namespace Oblelin.Game.Combat.Missions
{
	public class ShipEscortPayloadLogic : EscortPayloadLogic
	{
		[SerializeField] private Rigidbody m_rigidbody;
		[SerializeField, Min(0.0001f)] private float m_maxVelocity = 3f;
		[SerializeField] private float m_maxForce = 2f;
		[SerializeField] private float m_angularVelocity = 90f;
		[SerializeField] private bool m_checkForObstacle;
		[SerializeField] private LayerMask m_sphereCastMask;
		[SerializeField] private float m_sphereCastDistance = 5f;
		[SerializeField] private float m_sphereCastRadius = 1f;
		[SerializeField] private float m_obstacleDistanceCheck;
		[SerializeField] private float m_obstacleStopRadius = 1f;
		[SerializeField] private LayerMask m_obstacleMask;
		[SerializeField] private Transform m_sphereCastOrigin;
		[SerializeField] private AK.Wwise.Event m_launchEvent;
		[SerializeField] private AK.Wwise.Event m_stopEvent;
		[SerializeField] private float m_hoverMagnitude;
		[SerializeField] private float m_hoverFrequency;
		[SerializeField] private IgnoreDotDamageAffect m_ignorePoisonAffect;
		
		private Vector3 m_velocity;
		private float m_hoverHeight;
		/// <summary>
		/// One slot is enough because the overlap test only asks whether any obstacle is present.
		/// </summary>
		private Collider[] m_overlapCollider = new Collider[1];
		
		private void Start()
		{
			Damageable.AttachReceivingAffect(m_ignorePoisonAffect);
		}
		
		public override void OnEscortStart()
		{
			base.OnEscortStart();
			m_hoverHeight = transform.position.y;
			m_launchEvent.Post(gameObject);
		}
		
		public override void OnEscortEnd()
		{
			base.OnEscortEnd();
			m_stopEvent.Post(gameObject);
		}

		private void Update()
		{
			// Nothing moves before OnEscortStart or while the base class keeps the ship stopped.
			if (Stopped || !m_started) return;
			MoveToTarget();
		}

		private void MoveToTarget()
		{
			var isTargetObstacle = false;
			var target = TargetWaypoint.position;
			if (Singleton<GameData>.Instance.TryGetPlayer(out var player))
			{
				// Compares squared distances: at the default of 12, the ship brakes once the
				// player is 12 units or more away, checked as 144 against the squared distance.
				if ((m_playerTransform.position - transform.position).sqrMagnitude >= m_maxPlayerDist * m_maxPlayerDist)
				{
					target = transform.position;
					isTargetObstacle = true;
				}	
			}

			if (!isTargetObstacle && m_checkForObstacle && !AtWaypoint)
			{
				var ray = new Ray(m_sphereCastOrigin.position, m_sphereCastOrigin.forward);
				var overlapCount = Physics.OverlapSphereNonAlloc(ray.origin, m_sphereCastRadius, m_overlapCollider, m_obstacleMask);
				if (overlapCount > 0)
				{
					target = transform.position;
					isTargetObstacle = true;
				}
				else if (Physics.SphereCast(ray, m_sphereCastRadius, out var hit, m_obstacleDistanceCheck, m_obstacleMask))
				{
					var distanceToObstacle = hit.distance;
					distanceToObstacle -= m_obstacleStopRadius;
					if (distanceToObstacle < 0) distanceToObstacle = 0;
					// Aims at a point short of the hit, pulled back by m_obstacleStopRadius and
					// never behind the ship.
					target = (transform.position + transform.forward * distanceToObstacle).XZ();
					isTargetObstacle = true;
				}
			}

			var difference = (target - transform.position).XZ();
			if (AtWaypoint || isTargetObstacle)
			{
				// When braking or at the waypoint, the desired speed scales with distance, so with
				// a max velocity of 3 and the target 0.5 away it is 1.5 and the ship slows
				// smoothly. Otherwise it heads toward the target at full speed.
				difference = m_maxVelocity * difference.magnitude * difference.normalized;
			}
			else
			{
				difference = difference.normalized * m_maxVelocity;
			}

			// Each frame the change is the gap to the desired velocity times deltaTime, limited to
			// m_maxForce, and the resulting velocity is limited to m_maxVelocity.
			difference -= m_velocity;
			difference = Vector3.ClampMagnitude(difference * Time.deltaTime, m_maxForce);
			m_velocity = Vector3.ClampMagnitude(m_velocity + difference, m_maxVelocity);
			var direction = Mathf.Sign(Vector3.Dot(m_velocity, transform.forward));
			var speed = m_velocity.magnitude;
			// The turn rate scales with speed, for example 90 degrees per second at full speed and
			// 45 at half speed by default. Turning is skipped near zero speed, where there is no
			// direction to look along.
			if (!AtWaypoint && speed > 0.001f)
			{
				transform.rotation = Quaternion.RotateTowards(
					transform.rotation,
					Quaternion.LookRotation(m_velocity),
					Time.deltaTime * m_angularVelocity * speed / m_maxVelocity
				);
			}
			// Moves along the facing direction, backwards when the velocity points behind the
			// ship.
			transform.position += direction * speed * Time.deltaTime * transform.forward;
			var position = transform.position;
			// The hover wave overwrites the vertical position, so steering never changes height.
			position.y = m_hoverHeight + m_hoverMagnitude * Mathf.Sin(m_hoverFrequency * Time.time);
			transform.position = position;
		}
		
		public override bool IsBlockedByDestructible()
		{
			var ray = new Ray(m_sphereCastOrigin.position, m_sphereCastOrigin.forward);
			return Physics.SphereCast(ray, m_sphereCastRadius, m_sphereCastDistance, m_sphereCastMask);
		}
	}
}
