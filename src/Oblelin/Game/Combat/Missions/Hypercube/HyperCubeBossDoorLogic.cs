/*
 * Moves the player from the dungeon to the boss arena. A player reaching the door trigger fires
 * the door's Open animation. A player reaching the inside trigger starts a timed transition behind
 * a loading screen, which polls GetProgress. After the timer the dungeon's spawned enemies are
 * destroyed, the arena is enabled and the dungeon disabled. The player is then moved to the spawn
 * point.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Game.UI;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions.Hypercube
{
	public class HyperCubeBossDoorLogic : MonoBehaviour
	{
		[SerializeField] private Animator m_animator;
		[SerializeField] private TriggerCallback m_doorTrigger;
		[SerializeField] private TriggerCallback m_insideTrigger;
		[SerializeField] private GameObject m_dungeon;
		[SerializeField] private GameObject m_arena;
		[SerializeField] private Transform m_spawnPoint;
		[SerializeField] private BaseEnemySpawner[] m_spawners;
		[SerializeField] private float m_duration = 0.5f;

		private const string OPEN_TRIGGER = "Open";

		private int m_openHash;
		private float m_progress;

		private void Awake()
		{
			m_doorTrigger.OnEnter += OnDoorTriggered;
			m_insideTrigger.OnEnter += OnInsideTriggered;

			m_openHash = Animator.StringToHash(OPEN_TRIGGER);
		}

		private void OnDoorTriggered(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				m_animator.SetTrigger(m_openHash);
			}
		}

		private void OnInsideTriggered(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				StartCoroutine(GoToBoss());
			}
		}

		private IEnumerator GoToBoss()
		{
			GameObject player = GameData.Instance.Player;

			var controller = player.GetComponent<CharacterController>();

			float time = 0;
			m_progress = 0;

			LoadingScreenManager.Instance.ShowLoadingScreen(GetProgress);
		
			while (time < m_duration)
			{
				time += Time.deltaTime;

				// Progress climbs from 0 to 1 over m_duration; with the default 0.5 s and a 0.1 s
				// frame, it reads 0.2 after the first frame.
				m_progress = Mathf.Clamp01(time / m_duration);
				yield return null;
			}
		
			foreach (BaseEnemySpawner spawner in m_spawners)
			{
				spawner.DestroySpawned();
			}
		
			m_arena.SetActive(true);
			m_dungeon.SetActive(false);

			LoadingScreenManager.Instance.HideLoadingScreen();

			// Move the player to the boss area
			controller.enabled = false;
			// The position is set while the CharacterController is disabled, so the controller
			// does not override the direct transform move.
			controller.transform.position = m_spawnPoint.position;
			controller.enabled = true;
		}
	
		public float GetProgress()
		{
			return m_progress;
		}

		private void OnDestroy()
		{
			m_doorTrigger.OnEnter -= OnDoorTriggered;
			m_insideTrigger.OnEnter -= OnInsideTriggered;
		}
	}
}
