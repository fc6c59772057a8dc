/*
 * Base for the escorted object, exposing Stopped, AtWaypoint and TargetWaypoint for subclasses to
 * move by. It exchanges events with the objective in its own EventBus context. MOVE_TO_WAYPOINT
 * subscribes to that waypoint's trigger and starts movement, and the payload's own collider
 * entering the trigger sends ARRIVED. Player death stops it, and a redeploy resumes it only
 * between OnEscortStart and OnEscortEnd.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;

namespace Oblelin.Game.Combat.Missions
{
	public abstract class EscortPayloadLogic : MonoBehaviour
	{
		[SerializeField] private BaseDamageable m_damageable;
		[SerializeField] private float m_health = 500f;
		[SerializeField] protected float m_maxPlayerDist = 12f;

		protected Transform TargetWaypoint;
		protected BaseDamageable m_playerDamageable;
		protected Transform m_playerTransform;
		protected bool m_started;

		protected bool Stopped { get; set; }
		protected bool AtWaypoint { get; set; }
		public BaseDamageable Damageable => m_damageable;
		private bool m_over;

		public abstract bool IsBlockedByDestructible();

		/// <summary>
		/// Starts stopped until the first waypoint is sent, and applies the serialized health as
		/// both the maximum and the current value.
		/// </summary>
		private void Awake()
		{
			Stopped = true;
			m_over = false;
			m_damageable.HealthLogic.MaxValue = m_health;
			m_damageable.Health = m_health;
		}

		private void OnEnable()
		{
			EventBus.WithContext(this).AddListener<Transform>(EscortEvents.MOVE_TO_WAYPOINT, OnMoveToWaypoint);
			EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
			EventBus.AddListener(MissionEvent.SPAWN_REDEPLOY_POD, OnRedeploy);
			if (Singleton<GameData>.Instance.TryGetPlayer(out var player))
			{
				m_playerTransform = player.transform;
				m_playerDamageable = m_playerTransform.GetComponent<BaseDamageable>();
				m_playerDamageable.DeathEvent += OnPlayerDeath;
			}
		}

		private void OnDisable()
		{
			EventBus.WithContext(this).RemoveListener<Transform>(EscortEvents.MOVE_TO_WAYPOINT, OnMoveToWaypoint);
			EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
			EventBus.RemoveListener(MissionEvent.SPAWN_REDEPLOY_POD, OnRedeploy);
			if (m_playerDamageable != null)
			{
				m_playerDamageable.DeathEvent -= OnPlayerDeath;
			}
		}

		private void OnMissionStarted(MissionData missionData)
		{
			// Skips when OnEnable already found the player, so the death handler is not attached
			// twice.
			if (m_playerTransform != null) return;
			m_playerTransform = Singleton<GameData>.Instance.Player.transform;
			m_playerDamageable = m_playerTransform.GetComponent<BaseDamageable>();
			m_playerDamageable.DeathEvent += OnPlayerDeath;
		}

		private void OnPlayerDeath()
		{
			Stopped = true;
		}
		
		private void OnRedeploy()
		{
			if (m_started && !m_over)
			{
				Stopped = false;
			}
		}

		public virtual void OnEscortStart()
		{
			m_started = true;
		}

		public virtual void OnEscortEnd()
		{
			Stopped = true;
			m_over = true;
		}

		private void OnMoveToWaypoint(Transform target)
		{
			target.GetComponent<TriggerCallback>().OnEnter += OnEnter;
			AtWaypoint = false;
			Stopped = false;
			TargetWaypoint = target;
		}

		/// <summary>
		/// Releases the subscription on the last target in case it was never entered.
		/// </summary>
		private void OnDestroy()
		{
			if (TargetWaypoint != null)
			{
				TargetWaypoint.GetComponent<TriggerCallback>().OnEnter -= OnEnter;
			}
		}

		private void OnEnter(Collider other)
		{
			// Only the payload's own collider counts, and it unsubscribes at once so ARRIVED is
			// sent a single time per waypoint.
			if (other.gameObject == gameObject)
			{
				TargetWaypoint.GetComponent<TriggerCallback>().OnEnter -= OnEnter;
				AtWaypoint = true;
				EventBus.WithContext(this).Dispatch(EscortEvents.ARRIVED);
			}
		}
	}
}
