/*
 * Base for console interactions on building add-ons: the add-on controller supplies the config id,
 * the console type, and the add-on and parent building entities. The console starts
 * non-interactable and becomes usable only while the player is inside the parent building, toggled
 * by the enter and exit building events. Requirements (HQ connection, energy and, for locked
 * console types, an unlock check) and any interaction context are attached once the interactable's
 * container object has been initialized with its entity.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Interactions;
using UnityEngine;
using Oblelin.Engine.Events;
using Game.General.Scripts.New_Interactions;
using Unity.Entities;
using InteractionRequirements = Oblelin.Game.Interactions.InteractionRequirements;

namespace Oblelin.Game.Building.Interactions
{
    public abstract class BuildingConsoleInteractionExecutor : BaseInteractionExecutor
    {
        [SerializeField]
        private BuildingAddOnController m_controller;

        public override ConfigId ConfigId => m_controller.Config.Id;

        public override InteractionType InteractionType => InteractionType.Console;

        public override BuildingConsoleType BuildingConsoleType => m_controller.Config.BuildingConsoleType;

        protected BuildingAddOnController AddOnController => m_controller;

        protected Entity AddOnEntity => m_controller.Entity;

        protected Entity ParentEntity => m_controller.Parent;

        private void OnEnable()
        {
            EventBus.AddListener<BuildingController>(BuildingEvents.ON_PLAYER_ENTER_BUILDING, OnPlayerEnterBuilding);
            EventBus.AddListener<BuildingController>(BuildingEvents.ON_PLAYER_EXIT_BUILDING, OnPlayerExitBuilding);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<BuildingController>(BuildingEvents.ON_PLAYER_ENTER_BUILDING, OnPlayerEnterBuilding);
            EventBus.RemoveListener<BuildingController>(BuildingEvents.ON_PLAYER_EXIT_BUILDING, OnPlayerExitBuilding);
        }

        public override void Init(InteractableObject interactableObject)
        {
            base.Init(interactableObject);

            InteractableObject.IsInteractable = false;
            // Requirements and context are added in the callback rather than here; the listener
            // removes itself after the first call.
            EntityRefHandlerInitRegistry.AddListener(interactableObject.ContainerObject, ContainerObjectInitialized);
        }

        private void ContainerObjectInitialized((Entity entity, GameObject containerObject) data)
        {
            AddRequirements();

            if (m_controller.HasInteractionContext)
            {
                IInteractionContextProvider contextProvider = m_controller.InteractionContextProvider;
                InteractableObject.SetContext(contextProvider);
            }

            EntityRefHandlerInitRegistry.RemoveListener(InteractableObject.ContainerObject, ContainerObjectInitialized);
        }

        private void OnPlayerEnterBuilding(BuildingController controller)
        {
            // Enter events for other buildings are ignored; only the add-on's parent building
            // counts.
            if (controller.Entity != ParentEntity)
            {
                return;
            }

            InteractableObject.IsInteractable = true;
        }


        /// <summary>
        /// Virtual so subclasses can keep the console usable after the player leaves.
        /// </summary>
        protected virtual void OnPlayerExitBuilding(BuildingController controller)
        {
            if (controller.Entity != ParentEntity)
            {
                return;
            }

            InteractableObject.IsInteractable = false;
        }

        private void AddRequirements()
        {
            RequirementContainer.AddRequirement(new InteractionRequirements.HQConnectionRequirement(ParentEntity));
            RequirementContainer.AddRequirement(new InteractionRequirements.EnergyRequirement(ParentEntity));
            // The unlock requirement is added only when the config locks this console type.
            if (m_controller.Config.ConsoleTypeLock)
            {
                RequirementContainer.AddRequirement(new InteractionRequirements.ConsoleUnlockedRequirement(BuildingConsoleType));
            }
        }
    }
}
