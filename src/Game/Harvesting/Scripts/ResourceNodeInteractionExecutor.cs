/*
 * Handles the player's interaction with a resource node. Init caches the container object and its
 * ResourceNodeController, then waits for the registry to report the container initialized before
 * it adds its requirements. Those requirements are harvesting unlocked, this node unlocked, and
 * enough action points. Starting the interaction dispatches a harvest start event for this one
 * node and finishes at once. A failed interaction plays a short dialog carrying the interaction
 * type and a reason code.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Interactions;
using Oblelin.Game.Interactions.InteractionRequirements;
using Oblelin.Game.Missions;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.UI;
using Oblelin.Game.Dialog;
using General.DataStructures;
using Game.General.Scripts.New_Interactions;
using Game.General.Scripts.Player.Base;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using System.Collections.Generic;
using System.Threading;
using Unity.Entities;
using UnityEngine;

namespace Game.Harvesting.Scripts
{
	// Attach to Resource Node GameObject (ContainerObject) of the InteractableObject
	public class ResourceNodeInteractionExecutor : BaseInteractionExecutor
	{
		/// <summary>
		/// Serialized, but Init replaces it with the controller found on the container object.
		/// </summary>
		[SerializeField] private ResourceNodeController m_nodeController = default;

		/// <summary>
		/// Kept so that ContainerObjectInitialized can remove the listener it registered for this
		/// same object.
		/// </summary>
		private GameObject m_containerObject;


		// Override properties

		public override InteractionType InteractionType => InteractionType.ResourceNode;
		public override ConfigId ConfigId => m_nodeController.Config.Id;
		public override string ObjectName => m_nodeController.Config.ResourceName;

		/// <summary>
		/// Read again on each access: the HarvestCost of the node's current grow stage.
		/// </summary>
		public override uint APCost
		{
			get
			{
				int growStageIndex = m_nodeController.GrowStage;
				return m_nodeController.Config.GetGrowStage(growStageIndex).HarvestCost;
			}
		}
		

		// Override methods

		public override void Init(InteractableObject interactableObject)
		{
			base.Init(interactableObject);

			m_containerObject = interactableObject.ContainerObject;
			m_nodeController = m_containerObject.GetComponent<ResourceNodeController>();

			// Requirements are added in the callback rather than here, once the registry signals
			// that the container's entity is initialized.
			EntityRefHandlerInitRegistry.AddListener(m_containerObject, ContainerObjectInitialized);
        }

		/// <summary>
		/// APCost is a uint, so the requirement gets the grow stage cost as it is at this moment.
		/// The listener is removed afterwards, so this runs once per registration.
		/// </summary>
		private void ContainerObjectInitialized((Entity, GameObject) data)
		{
			RequirementContainer.AddRequirement(new GameFeatureUnlockedRequirement(GameFeature.Harvesting));
			RequirementContainer.AddRequirement(new ResourceNodeUnlockedRequirement(m_nodeController.Config));
			RequirementContainer.AddRequirement(new ActionPointsRequirement(APCost));

			// We can remove this listener, as we won't need it anymore
			EntityRefHandlerInitRegistry.RemoveListener(m_containerObject, ContainerObjectInitialized);
        }


		/// <summary>
		/// The event carries a list holding only this node. InvokeOnFinished runs right after
		/// dispatch, so the executor does not wait for harvesting to finish.
		/// </summary>
		public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
		{
			var resourceNodes = new List<Entity>{ m_nodeController.Entity };
			var startInteractionData = new HarvestStartData
			{
				ResourceNodes = resourceNodes,
				Character = character.Value.CharacterEntity
			};

			EventBus.Dispatch(HarvesterEvents.HARVEST_INTERACTION_START, startInteractionData);

            InvokeOnFinished();
		}

		public override void OnInteractFailed()
		{
			// Harvesting is locked / Cannot be harvested / Not enough AP
			Graph dialog = SingletonScriptableObject<GlobalUIConfig>.Instance.InteractionUnavailableLiteDialog;
			// Both enums are passed as ints under property names that the dialog graph reads.
			Property interactionTypeProp = Property.Create("InteractionTypeInt", (int)InteractionType);
			Property failureReasonProp = Property.Create("FailureReasonInt", (int)GetInteractionFailureReason());

			Singleton<DialogExecuteManager>.Instance.Play(
				dialog,
				DialogPriority.Low,
				0f,
				default(CancellationToken),
				interactionTypeProp,
				failureReasonProp
			);
		}

		/// <summary>
		/// The reason is picked in a fixed order: feature lock first, then whether the node's
		/// config can be harvested. NotEnoughAP is returned when both of those pass, without
		/// checking action points here.
		/// </summary>
		private ResourceNodeInteractionUnavailableReason GetInteractionFailureReason()
		{
		    if (!(Singleton<GameData>.Instance.IsFeatureUnlocked(GameFeature.Harvesting)))
		    {
		        return ResourceNodeInteractionUnavailableReason.HarvestingLocked;
		    }
		    else if (!m_nodeController.Config.CanBeHarvested())
		    {
		        return ResourceNodeInteractionUnavailableReason.ResearchNotResearched;
		    }
		    else
		    {
		        return ResourceNodeInteractionUnavailableReason.NotEnoughAP;
		    }
		}
	}
}
