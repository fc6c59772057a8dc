/*
 * Keeps a persisted population of fish inside one spawner volume and picks fish to attract to the
 * bait while fishing is active. Start restores the fish types saved under this object's UniqueId,
 * or targets the maximum count, then tops up the population. Each new day adds a random number of
 * fish between the per-day limits, up to the cap. m_numFish is the target count that SpawnFish
 * fills up to, and spawning and removal write the fish types back through SerializeFish. Removing
 * the last fish raises a cancel-fishing event after a one-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Phase;
using UnityEngine;

namespace Oblelin.Game.Fishing
{
	public class FishManager : MonoBehaviour
	{
		private List<FishLogic> m_fishLogics = new List<FishLogic>();

		[SerializeField] private int m_maxFish = 10;
		[SerializeField] private int m_minNewFishPerDay = 1;
		[SerializeField] private int m_maxNewFishPerDay = 2;

		private float m_currentBaitTime = 3f;

		private const float MIN_BAIT_TIME = 3;
		private const float MAX_BAIT_TIME = 6;

		private const float CANCEL_FISHING_DELAY = 1;

		[SerializeField]
		private BaitLogic m_baitTarget;

		private FishSpawner m_fishSpawner;

		private int m_numFish;
		private bool m_isActive;

		[SerializeField] private Transform m_escapePoint;

		private FishLogic m_attractedFish;

		private ReferenceMonoComponent m_referenceMonoComponent;
		private UniqueId m_uniqueId;
		
		public bool HasFish()
		{
			return m_fishLogics.Count > 0;
		}
		
		public BaitLogic GetBaitTarget()
		{
			return m_baitTarget;
		}

		public bool IsActive()
		{
			return m_isActive;
		}

		public void SetActiveState(bool isActive)
		{
			m_isActive = isActive;
		}

		/// <summary>
		/// Falls back to the world origin when no escape point is assigned.
		/// </summary>
		public Vector3 GetEscapePoint()
		{
			if (!m_escapePoint)
				return Vector3.zero;

			return m_escapePoint.position;
		}

		public FishLogic GetAttractedFish()
		{
			return m_attractedFish;
		}

		public void ResetAttractedFish()
		{
			m_attractedFish = null;
		}

		private void Start()
		{
			m_referenceMonoComponent = GetComponent<ReferenceMonoComponent>();
			m_uniqueId = m_referenceMonoComponent.Value;
			m_fishSpawner = GetComponentInChildren<FishSpawner>();

			if (Singleton<FishData>.Instance.PersistentData.FishManagers
				.ContainsKey(m_uniqueId))
			{
				LoadFish(Singleton<FishData>.Instance.PersistentData.FishManagers[m_uniqueId]);
			}
			else
			{
				// With nothing saved, the target starts at the cap, so GenerateNewFish adds none
				// and SpawnFish creates the full population.
				m_numFish = m_maxFish;
			}

			// Does nothing until fishing is unlocked; UnlockGameFeature spawns the fish later if
			// the list is still empty.
			GenerateNewFish();

			EventBus.AddListener<GameFeature>(GameEvents.UNLOCK_GAME_FEATURE, UnlockGameFeature);
			EventBus.AddListener(PhaseEvents.NEXT_DAY, OnNextDay);
		}

		private void LoadFish(List<FishType> fishTypes)
		{
			DestroyAllSpawnedFish();
			
			for (int i = 0; i < fishTypes.Count; i++)
			{
				var fishPrefab = SingletonScriptableObject<FishingSystemConfiguration>.Instance.GetFishPrefabByType(fishTypes[i]);

				if (fishPrefab != null)
				{
					var randomPoint = m_fishSpawner.GetRandomPoint();
					var fish = Instantiate(fishPrefab, randomPoint, Quaternion.identity, transform);

					InitFish(fish, i);
				}
			}
			
			// Prefab lookups that return null are skipped, so the count can be lower than the
			// saved list.
			m_numFish = m_fishLogics.Count;
		}

		private void UnlockGameFeature(GameFeature gameFeature)
		{
			if (gameFeature == GameFeature.Fishing)
			{
				if (m_fishLogics.Count == 0)
				{
					SpawnFish();
				}
			}
		}

		private void SpawnFish()
		{
			var configuration = SingletonScriptableObject<FishingSystemConfiguration>.Instance;

			// Starts from the current count so only the missing fish are created; when m_numFish
			// is not above the count, nothing spawns but the list is still saved.
			for (int i = m_fishLogics.Count; i < m_numFish; i++)
			{
				var randomPoint = m_fishSpawner.GetRandomPoint();
				var fish = Instantiate(configuration.GetRandomFish(), randomPoint, Quaternion.identity, transform);
				
				InitFish(fish, i);
			}
			
			SerializeFish();
		}

		private void InitFish(GameObject fish, int index)
		{
			var fishLogic = fish.GetComponent<FishLogic>();

			if (fishLogic)
			{
				fish.name = $"Fish_{index}";
				fishLogic.Init(m_fishSpawner);
				m_fishLogics.Add(fishLogic);
			}
		}

		private void OnDestroy()
		{
			DestroyAllSpawnedFish();
			
			EventBus.RemoveListener<GameFeature>(GameEvents.UNLOCK_GAME_FEATURE, UnlockGameFeature);
			EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNextDay);
		}

		private void OnNextDay()
		{
			GenerateNewFish();
		}

		private void SerializeFish()
		{
			List<FishType> fishTypes = new List<FishType>();

			for (int i = 0; i < m_fishLogics.Count; i++)
			{
				fishTypes.Add(m_fishLogics[i].GetFishType());
			}

			if (!Singleton<FishData>.Instance.PersistentData.FishManagers
				.ContainsKey(m_uniqueId))
			{
				Singleton<FishData>.Instance.PersistentData.FishManagers.Add(m_uniqueId, fishTypes);
			}
			else
			{
				Singleton<FishData>.Instance.PersistentData.FishManagers[m_uniqueId] = fishTypes;
			}
		}

		private void GenerateNewFish()
		{
			if (!Singleton<GameData>.Instance.IsFeatureUnlocked(GameFeature.Fishing))
				return;

			if (m_numFish < m_maxFish)
			{
				// Integer Random.Range excludes its maximum, hence the +1. Example with defaults:
				// 9 fish plus a roll of 2 gives 11, clamped to 10.
				int numNewFish = Random.Range(m_minNewFishPerDay, m_maxNewFishPerDay + 1);
				m_numFish += numNewFish;
				m_numFish = Mathf.Clamp(m_numFish, 0, m_maxFish);
			}

			SpawnFish();
		}

		private void DestroyAllSpawnedFish()
		{
			for (int i = 0; i < m_fishLogics.Count; i++)
			{
				Destroy(m_fishLogics[i].gameObject);
			}

			m_fishLogics.Clear();
			// Resets the target too; LoadFish sets it again from the restored list.
			m_numFish = 0;
		}

		private void Update()
		{
			if (!m_isActive)
				return;

			// The countdown only runs while there is a fish to attract; after each attraction it
			// restarts at a random 3 to 6 seconds.
			if (m_currentBaitTime > 0 && m_fishLogics.Count > 0)
			{
				m_currentBaitTime -= Time.deltaTime;

				if (m_currentBaitTime <= 0)
				{
					AttractFishToBait();
				}
			}
		}

		private void AttractFishToBait()
		{
			// Non-null here because Update only calls this while the list has fish.
			m_attractedFish = GetRandomFish();
			m_attractedFish.AttractToBait(m_baitTarget);
			
			m_currentBaitTime = Random.Range(MIN_BAIT_TIME, MAX_BAIT_TIME);
		}

		public void RemoveFish(FishLogic fishLogic, bool destroyFish = true)
		{
			m_fishLogics.Remove(fishLogic);

			if (destroyFish)
			{
				Destroy(fishLogic.gameObject);
			}

			if (m_fishLogics.Count == 0)
			{
				StartCoroutine(CancelFishing());
			}

			// Lowering the target as well keeps the next SpawnFish from replacing the removed fish
			// right away.
			m_numFish--;

			SerializeFish();
		}

		public FishLogic GetRandomFish()
		{
			if (m_fishLogics.Count == 0)
			{
				return null;
			}
			
			var randomSpawnerIndex = Random.Range(0, m_fishLogics.Count);
			return m_fishLogics[randomSpawnerIndex];
		}

		private IEnumerator CancelFishing()
		{	
			yield return new WaitForSeconds(CANCEL_FISHING_DELAY);
			EventBus.Dispatch(FishingEvents.CANCEL_FISHING);
		}
	}
}
