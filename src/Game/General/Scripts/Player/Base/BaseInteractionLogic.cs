/*
 * Base for selecting and using interactables. While enabled, it listens to the global interaction
 * started and finished events and forwards them to abstract handlers, which receive them for any
 * interactable, not only the selected one.
 */
namespace Game.General.Scripts.Player.Base
{
    using Oblelin.Engine.Events;
    using Oblelin.Game.Interactions;
    using global::General.DataStructures;
    using UnityEngine;

    public abstract class BaseInteractionLogic : MonoBehaviour
    {
        public abstract bool IsInteracting { get; protected set; }

        public LayerMask LayerMask { get; set; }
        public bool HasSelected => SelectedInteractable != null;
        public InteractableObject SelectedInteractable { get; protected set; }

        public BaseCharacterLogic Owner
        {
            // The owner is write-only and is stored wrapped, so subclasses read it through
            // OwnerNullable.
            set => OwnerNullable = new MapNullable<BaseCharacterLogic>(value);
        }

        protected MapNullable<BaseCharacterLogic> OwnerNullable { get; private set; }

        public abstract void Interact();

        public abstract void SelectInteractable();

        protected virtual void OnEnable()
        {
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED,
                OnInteractionStarted);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_FINISHED,
                OnInteractionFinished);
        }

        /// <summary>
        /// Overrides of OnEnable and OnDisable must call these base versions, or the event
        /// listeners are never added or stay attached.
        /// </summary>
        protected virtual void OnDisable()
        {
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED,
                OnInteractionStarted);

            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_FINISHED,
                OnInteractionFinished);
        }

        protected abstract void OnInteractionStarted(InteractableObject interactable);
        protected abstract void OnInteractionFinished(InteractableObject interactable);
    }
}
