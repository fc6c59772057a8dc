/*
 * Runs a fishing session at one interaction point. Starting hides the player's drone, spawns a
 * fishing drone in its place that flies to the bait, activates the FishManager and switches input
 * and UI to fishing. A CANCEL_FISHING event begins the end sequence: the manager is deactivated
 * and the fishing drone flies back below the original drone. The FISHING_ENDED event raised there
 * finishes the interaction and restores input and UI, and the fishing drone is then destroyed.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.UI;
using General.DataStructures;
using UnityEngine;
using Game.General.Scripts.Player.Base;
using InteractionRequirements = Oblelin.Game.Interactions.InteractionRequirements;

namespace Oblelin.Game.Fishing
{
	public class FishingInteractionExecutor : BaseInteractionExecutor
	{
		[SerializeField] private FishManager m_fishManager;

		public override InteractionType InteractionType => InteractionType.Fishing;

		private const float ORIGINAL_PEA_Y_OFFSET = 2;

		private GameObject m_originalPEA;
		private GameObject m_fishingDrone;

		private FishingDroneNavigationLogic m_fishingDroneNavigationLogic;
		private FishingDroneLogic m_fishingDroneLogic;

		private ReferenceMonoComponent m_referenceMonoComponent;
		
		public InteractableObject GetInteractableObject() => InteractableObject;

		public override void Init(InteractableObject interactableObject)
		{
			base.Init(interactableObject);

			m_referenceMonoComponent = GetComponent<ReferenceMonoComponent>();

			AddRequirements();
			
			Singleton<FishData>.Instance.RegisterFishingInteractionPoint(this);
		}

		public override void OnInteractStart(global::General.DataStructures.MapNullable<BaseCharacterLogic> character)
		{
			StartFishing();

			EventBus.AddListener(FishingEvents.CANCEL_FISHING, OnFishingCancelled);

			InputManager.UI.Disable();
			InputManager.Fishing.Enable();

			MonoSingleton<UIManager>.Instance.Push<FishingUI>(TransitionType.DontHide);
		}

		private void OnFishingCancelled()
		{
			EventBus.RemoveListener(FishingEvents.CANCEL_FISHING, OnFishingCancelled);
			// Registered before StopFishing starts the sequence that dispatches FISHING_ENDED, so
			// the event is not missed.
			EventBus.AddListener(FishingEvents.FISHING_ENDED, OnFishingEnded);
			
			StopFishing();
		}

		private void OnFishingEnded()
		{
			EventBus.RemoveListener(FishingEvents.FISHING_ENDED, OnFishingEnded);
			
			InvokeOnFinished();
			
			InputManager.Fishing.Disable();
			InputManager.UI.Enable();

			// Pops only if FishingUI is still on top, so another screen pushed over it is left
			// alone.
			if (MonoSingleton<UIManager>.Instance.CurrentScreen is FishingUI)
			{
				MonoSingleton<UIManager>.Instance.PopScreen(false);
			}
		}

		private void StartFishing()
		{
			m_originalPEA = Singleton<GameData>.Instance.Drone.gameObject;

			m_fishingDrone = Instantiate(
				SingletonScriptableObject<FishingSystemConfiguration>.Instance.FishingDronePrefab,
				m_originalPEA.transform.position,
				m_originalPEA.transform.rotation);

			// Hidden only after its position and rotation are copied to the fishing drone;
			// EndFishingSequence shows it again.
			m_originalPEA.SetActive(false);

			m_fishingDroneNavigationLogic = m_fishingDrone.GetComponent<FishingDroneNavigationLogic>();
			m_fishingDroneNavigationLogic.SetDestination(m_fishManager.GetBaitTarget().transform.position);

			m_fishingDroneLogic = m_fishingDrone.GetComponentInChildren<FishingDroneLogic>();
			m_fishingDroneLogic.SetFishManager(m_fishManager);

			m_fishManager.SetActiveState(true);

			EventBus.Dispatch(FishingEvents.FISHING_STARTED);
		}

		private void StopFishing()
		{
			StartCoroutine(EndFishingSequence());
		}

		private IEnumerator EndFishingSequence()
		{
			m_fishManager.SetActiveState(false);
			m_fishingDroneLogic.EnableScan(false);

			var destinationPoint = m_originalPEA.transform.position;
			// The return point sits 2 units below the hidden drone's position.
			destinationPoint.y -= ORIGINAL_PEA_Y_OFFSET;

			m_fishingDroneNavigationLogic.SetDestination(destinationPoint);

			while (!m_fishingDroneNavigationLogic.HasArrived())
			{
				// Polls about once per frame until the drone arrives.
				yield return new WaitForSeconds(Time.deltaTime);
			}

			m_originalPEA.SetActive(true);
			EventBus.Dispatch(FishingEvents.FISHING_ENDED);

			Destroy(m_fishingDrone.gameObject);
		}

		private void AddRequirements()
		{
			// Three requirements are registered: the fishing feature unlocked, the configured
			// fishing action-point cost with SkipConsume set, and the manager's fish.
			RequirementContainer.AddRequirement(new InteractionRequirements.GameFeatureUnlockedRequirement(GameFeature.Fishing));
			RequirementContainer.AddRequirement(new InteractionRequirements.ActionPointsRequirement((uint)SingletonScriptableObject<ActionPointConfig>.Instance.FishingCost) { SkipConsume = true });
			RequirementContainer.AddRequirement(new InteractionRequirements.HasFishRequirement(m_fishManager));
		}

		public UniqueId GetUniqueID()
		{
			if(m_referenceMonoComponent)
			{
				return m_referenceMonoComponent.Value;
			}
			// Without a ReferenceMonoComponent the point reports UniqueId.Empty.
			return UniqueId.Empty;
		}
	}
}
