/*
 * Runs an escort objective: a payload is sent through the configured waypoints in order while
 * enemies spawn near the current waypoint and are told to attack it. Setup resolves the waypoints,
 * listens for the payload's ARRIVED event and its death, and sends the first MOVE_TO_WAYPOINT. The
 * payload answers with ARRIVED at each waypoint. An arrival can be held until the tracked enemies
 * are dead or a destructible blocker is cleared, and then the next waypoint is sent. Passing the
 * last waypoint completes the objective, and payload death fails it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using global::Game.AI.Scripts;
using global::Game.General.Scripts.Player.Base;

namespace Oblelin.Game.Combat.Missions
{
	public class EscortObjectiveLogic : MissionObjectiveLogic
	{
		/// <summary>
		/// Living enemies spawned by this objective; a waypoint flagged BlockedByEnemies holds the
		/// payload until this set is empty.
		/// </summary>
		private HashSet<BaseDamageable> m_enemies = new HashSet<BaseDamageable>();
		private Transform[] m_waypointTransforms;
		private EscortObjectiveData m_data;
		private EscortObjectiveConfig m_config;
		public override MissionObjectiveData MissionObjectiveData => m_data;

		private EscortObjectiveConfig.Waypoint m_currentWaypoint;
		private EscortPayloadLogic m_payload;
		/// <summary>
		/// True from the payload's arrival at the current waypoint until GoToNextWaypoint clears
		/// it; no enemies spawn while it is set.
		/// </summary>
		private bool m_arrived;
		/// <summary>
		/// Round-robin cursor into the current waypoint's spawn points; it is not reset when the
		/// waypoint changes.
		/// </summary>
		private int m_spawnPointIndex;
		private float m_spawnTime;
		private WeightedGenerator<AICharacterEntityConfig> m_generator;

		/// <summary>
		/// Search radius, in world units, for snapping a spawn position onto the NavMesh.
		/// </summary>
		private const float ENEMY_POS_SAMPLE = 1f;

		public EscortObjectiveLogic(EscortObjectiveData data, MissionObjectivesGraph.Node configNode)
			: base(data, configNode)
		{
			m_data = data;
			m_config = (EscortObjectiveConfig) configNode.Value;
		}

		public override void Setup(MissionData missionData)
		{
			base.Setup(missionData);
			m_data.TargetIds.Add(m_config.Payload);
			m_waypointTransforms = new Transform[m_config.Waypoints.Length];
			for (var i = 0; i < m_waypointTransforms.Length; i++)
			{
				m_config.Waypoints[i].Point.TryGetGameObject(out var waypointObject);
				m_waypointTransforms[i] = waypointObject.transform;
			}

			m_config.Payload.TryGetMonoComponent(out m_payload);
			EventBus.WithContext(m_payload).AddListener(EscortEvents.ARRIVED, OnArrived);
			m_data.TargetWaypointIndex = 0;
			// SetupGeneration reads m_currentWaypoint, so this assignment has to come first.
			m_currentWaypoint = m_config.Waypoints[m_data.TargetWaypointIndex];
			m_spawnTime = Time.deltaTime;
			SetupGeneration();
			// Needs both the waypoint transforms and the payload resolved above.
			GetPathLength();
			m_payload.Damageable.DeathEvent += OnPayloadDeath;
			// The payload only moves after this dispatch and OnEscortStart, so these steps stay
			// last.
			EventBus.WithContext(m_payload)
			        .Dispatch(EscortEvents.MOVE_TO_WAYPOINT, m_waypointTransforms[m_data.TargetWaypointIndex]);
			m_payload.OnEscortStart();
		}

		/// <summary>
		/// WaypointDistances[0] is the straight line from the payload's start to the first
		/// waypoint, and each later entry is the gap between consecutive waypoints. For example, a
		/// payload at x=0 with waypoints at x=10 and x=25 gives [10, 15] and a PathLength of 25.
		/// </summary>
		private void GetPathLength()
		{
			m_data.WaypointDistances = new float[m_config.Waypoints.Length];
			m_data.WaypointDistances[0] = Vector3.Distance(m_waypointTransforms[0].position, m_payload.transform.position);
			m_data.PathLength = m_data.WaypointDistances[0];
			for (var i = 0; i < m_waypointTransforms.Length - 1; i++)
			{
				m_data.WaypointDistances[i + 1] = Vector3.Distance(m_waypointTransforms[i].position, m_waypointTransforms[i+1].position);
				m_data.PathLength += m_data.WaypointDistances[i+1];
			}
		}

		/// <summary>
		/// Rebuilds the weighted enemy picker from the current waypoint's spawn settings, pairing
		/// each config with its weight in array order.
		/// </summary>
		private void SetupGeneration()
		{
			var enemyConfigs = m_currentWaypoint.CreatureSpawnSettingsSettings.Select(x => x.Config);
			var weights = m_currentWaypoint.CreatureSpawnSettingsSettings.Select(x => x.Weight);
			m_generator = new WeightedGenerator<AICharacterEntityConfig>(enemyConfigs, weights);
		}

		public override bool Update()
		{
			// When the base update reports true and a timer with a non-Continue timeout has run
			// out, every tracked enemy loses its HQ target; on Succeed the payload is also made
			// invulnerable.
			if (base.Update())
			{
				if (m_config.IsTimed && m_config.TimeoutStatus != TimeoutStatusAction.Continue && m_data.TimeElapsed >= m_data.TimerDuration)
				{
					foreach (var enemy in m_enemies)
					{
						var manager = enemy.GetComponent<CreatureCharacterLogic>()?.BehaviorManager;
						if (manager)
						{
							manager.SetVariableValue("HQ", null);
						}
					}

					if (m_config.TimeoutStatus == TimeoutStatusAction.Succeed)
					{
						m_payload.Damageable.AttachReceivingAffect(new InvulnerableDamageAffect());
					}
				}
				return true;
			}

			// Spawns one enemy each time the current waypoint's SpawnTime has passed since
			// m_spawnTime, but not while the payload waits at a waypoint; Update does not await
			// the spawn.
			if (!m_arrived && Time.time - m_spawnTime >= m_currentWaypoint.SpawnTime)
			{
				m_spawnTime = Time.time;
				SpawnEnemy().UnityDebugCatch();
			}

			// No event announces that a blocker is gone, so while waiting at such a waypoint the
			// arrival check repeats every update; the method returns true once the last waypoint
			// has been passed.
			if (m_arrived && m_currentWaypoint.HasBlocker)
			{
				OnArrived();
				if (m_data.TargetWaypointIndex >= m_config.Waypoints.Length)
				{
					return true;
				}
			}
			UpdateDistance();
			return false;
		}

		/// <summary>
		/// Adds the segment lengths before the target waypoint to the straight distance from the
		/// last reached waypoint. With target index 2 this is WaypointDistances[0] + [1] plus the
		/// distance from waypoint 1. Before the first waypoint it is the distance from the payload
		/// to the first waypoint's parent.
		/// </summary>
		private void UpdateDistance()
		{
			var curDistance = 0f;
			if (m_data.TargetWaypointIndex == 0)
			{
				curDistance = Vector3.Distance(m_payload.transform.position, m_waypointTransforms[0].parent.position);
			}
			else
			{
				for (var i = 0; i < m_data.TargetWaypointIndex; i++)
				{
					curDistance += m_data.WaypointDistances[i];
				}
				curDistance += Vector3.Distance(m_payload.transform.position, m_waypointTransforms[m_data.TargetWaypointIndex - 1].position);
			}
			
			m_data.CurrentDistance = curDistance;
		}

		/// <summary>
		/// Returns early when the waypoint has no spawn settings or the chosen spawn point cannot
		/// be resolved.
		/// </summary>
		private async Task SpawnEnemy()
		{
			if (m_currentWaypoint.CreatureSpawnSettingsSettings.Length == 0)
			{
				return;
			}
			var config = m_generator.GetNext();
			// Cycles through the spawn points: with three points, successive spawns use 0, 1, 2,
			// 0.
			var point = m_currentWaypoint.EnemySpawnPoints[m_spawnPointIndex++ % m_currentWaypoint.EnemySpawnPoints.Length];
			if (!point.TryGetGameObject(out var pointObj))
			{
				return;
			}
			var random = UnityEngine.Random.insideUnitCircle;
			// Offsets the position by up to one unit on the ground plane, then snaps it to the
			// nearest NavMesh point within ENEMY_POS_SAMPLE; if none is found, the unsnapped
			// position is kept.
			var position = pointObj.transform.position + new Vector3(random.x, 0, random.y);

			if (NavMesh.SamplePosition(position, out var navMeshHit, ENEMY_POS_SAMPLE, NavMesh.AllAreas))
            {
            	position = navMeshHit.position;
            }

			// Runs on the spawned character and sets its level from the mission or the config.
			// Creatures also get the DestroyTarget AI, are tracked with a death listener, and have
			// their HQ variable pointed at the payload.
			void Setup(BaseCharacterLogic character)
			{
				character.CharacterEntity.Add(new LevelComponent
				{
					Level = m_config.UsePlayerLevel ? MonoSingleton<MissionLogic>.Instance.EnemyLevel : m_config.CreatureLevel
				});
				if (character is CreatureCharacterLogic creature)
				{
					creature.BehaviorManager.SetAIType(BehaviorAIType.DestroyTarget);
					m_enemies.Add(creature.Damageable);
					creature.Damageable.DeathOfEvent += OnEnemyDeath;
					BehaviorDesigner.Runtime.SharedTransform sharedKey = m_payload.transform;
					creature.BehaviorManager.SetVariable("HQ", sharedKey);
				}
			}

			CharacterUtils.SpawnOption spawnOption = new CharacterUtils.SpawnOption
			{
				Position = position,
				Rotation = pointObj.transform.rotation
			};
			await CharacterUtils.SpawnCharacter(config, spawnOption, Setup);
		}

		/// <summary>
		/// Re-checks the arrival while the payload is waiting, so the death of the last enemy
		/// releases a BlockedByEnemies waypoint.
		/// </summary>
		private void OnEnemyDeath(BaseDamageable damageable)
		{
			damageable.DeathOfEvent -= OnEnemyDeath;
			m_enemies.Remove(damageable);
			if (m_arrived)
			{
				OnArrived();
			}
		}

        public override void Destroy()
        {
            base.Destroy();
            foreach (var enemy in m_enemies)
			{
				enemy.DeathOfEvent -= OnEnemyDeath;
			}
			EventBus.WithContext(m_payload).RemoveListener(EscortEvents.ARRIVED, OnArrived);
			if (m_payload != null)
			{
				m_payload.Damageable.DeathEvent -= OnPayloadDeath;
			}
        }

        /// <summary>
        /// Resets spawn timing and the enemy picker and sends the payload on; past the last
        /// waypoint it ends the escort and completes the objective, reporting the payload as the
        /// target.
        /// </summary>
        private void GoToNextWaypoint()
		{
			m_arrived = false;
			m_data.TargetWaypointIndex++;
			if (m_data.TargetWaypointIndex < m_config.Waypoints.Length)
			{
				m_spawnTime = Time.deltaTime;
				m_currentWaypoint = m_config.Waypoints[m_data.TargetWaypointIndex];
				SetupGeneration();
				EventBus.WithContext(m_payload)
				        .Dispatch(EscortEvents.MOVE_TO_WAYPOINT, m_waypointTransforms[m_data.TargetWaypointIndex]);
			}
			else
			{
				m_payload.OnEscortEnd();
				UpdateObjective(m_config.Payload);
				CompleteMissionObjective(MissionObjectiveStatus.Completed);
			}
		}

		/// <summary>
		/// Proceeds only when neither enemies nor a destructible hold the waypoint; otherwise
		/// OnEnemyDeath or Update calls this again later.
		/// </summary>
		private void OnArrived()
		{
			m_arrived = true;
			if (m_currentWaypoint.BlockedByEnemies && m_enemies.Count > 0)
			{
				return;
			}

			if (m_currentWaypoint.HasBlocker && m_payload.IsBlockedByDestructible())
			{
				return;
			}

			GoToNextWaypoint();
			
		}

		private void OnPayloadDeath()
		{
			m_payload.Damageable.DeathEvent -= OnPayloadDeath;
			CompleteMissionObjective(MissionObjectiveStatus.Failed);
		}
	}
}
