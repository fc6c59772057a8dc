/*
 * Keeps a set of interactable objects that are inside the player's trigger volume and, every
 * frame, selects the nearest one that can be used right now. Trigger enter and exit, filtered by
 * the inherited LayerMask, add and remove candidates. The active-changed event bus message also
 * removes a candidate when its object is deactivated. Update calls SelectInteractable, which keeps
 * only candidates that are interactable and share the current interaction context, then moves the
 * Selected and InRange view states. Interact either hands a drone interaction to the drone's own
 * interaction logic or runs the selected object, and remembers it so the start and finish
 * callbacks set IsInteracting only for that object.
 */
using System.Collections.Generic;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Game.Interactions;
using Game.General.Scripts.New_Interactions;

namespace Game.General.Scripts.Player {
    [RequireComponent(typeof(DroneComponent))]
    public class PlayerInteractionLogic : BaseInteractionLogic, IContextualInteraction {
        /// <summary>
        /// A HashSet, so a collider that enters twice is stored once; it holds only colliders that
        /// passed the layer check and carried an InteractableObject.
        /// </summary>
        private readonly HashSet<InteractableObject> m_activeInteractables = new();

        /// <summary>
        /// Compared with == against each candidate's InteractionContext; while it is null, only
        /// candidates whose context also equals null can be selected.
        /// </summary>
        private object m_interactionContext;

        /// <summary>
        /// The object that the last non-drone Interact call ran on; the start and finish callbacks
        /// compare against it.
        /// </summary>
        private InteractableObject m_interactedWithObject;

        public override bool IsInteracting { get; protected set; }

        [SerializeField]
        private DroneComponent m_droneComponent;

        #region Unity

        protected override void OnEnable() {
            base.OnEnable();
            // This subscription is paired with the RemoveListener in OnDisable, so a disabled
            // component gets no deactivation messages.
            EventBus
                .AddListener<(InteractableObject, bool)>(InteractionEvents.ON_INTERACTABLE_ACTIVE_CHANGED, OnInteractableStateChanged);
        }

        protected override void OnDisable() {
            base.OnDisable();
            EventBus.RemoveListener<(InteractableObject, bool)>(InteractionEvents.ON_INTERACTABLE_ACTIVE_CHANGED, OnInteractableStateChanged);
        }

        private void OnTriggerEnter(Collider other) {
            if (!IsValidLayer(other.gameObject.layer)) {
                return;
            }
            // May be null when the collider has no InteractableObject; such colliders are not
            // added to the set.
            var interactable = other.GetComponent<InteractableObject>();
            if (interactable == null) {
                return;
            }
            AddInteractableObject(interactable);
        }

        private void OnTriggerExit(Collider other) {
            if (!IsValidLayer(other.gameObject.layer)) {
                return;
            }
            // Unlike OnTriggerEnter there is no null check; a null result makes HashSet.Remove
            // return false and is skipped by the view-state helper's null-conditional call.
            var interactable = other.GetComponent<InteractableObject>();
            RemoveInteractableObject(interactable);
        }

        private void Update() {
            SelectInteractable();
        }

        #endregion

        #region Interactions

        private void AddInteractableObject(InteractableObject interactable) {
            m_activeInteractables.Add(interactable);
        }

        private void RemoveInteractableObject(InteractableObject interactable) {
            m_activeInteractables.Remove(interactable);
            // The object is marked OutOfRange even if it was never in the set.
            ChangeInteractableViewState(interactable, InteractionViewState.OutOfRange);
            // Clearing the selection here lets the next SelectInteractable treat whatever is
            // nearest as a new pick and mark it Selected.
            if (interactable == SelectedInteractable) {
                SelectedInteractable = null;
            }
        }

        #endregion

        #region Events

        private void OnInteractableStateChanged((InteractableObject interactableObject, bool newState) e) {
            // Only deactivation is handled; a reactivated object comes back only through
            // OnTriggerEnter.
            if (e.newState) {
                return;
            }
            RemoveInteractableObject(e.interactableObject);
        }

        #endregion

        #region Public Methods

        private bool CanInteractWith(InteractableObject interactableObject) {
            return interactableObject.IsInteractable && interactableObject.InteractionContext == m_interactionContext;
        }

        public override void SelectInteractable() {
            var nextInteractable = GetClosestInteractable();
            
            // When nothing qualifies, the current selection is kept as it is, even if it no longer
            // passes CanInteractWith; it is dropped only in RemoveInteractableObject.
            if (nextInteractable == null || nextInteractable == SelectedInteractable) {
                return;
            }
            
            // The old selection is demoted to InRange before the new one is marked; on the first
            // pick SelectedInteractable is null and the helper does nothing.
            ChangeInteractableViewState(SelectedInteractable, InteractionViewState.InRange);
            SelectedInteractable = nextInteractable;
            ChangeInteractableViewState(SelectedInteractable, InteractionViewState.Selected);
        }

        public override void Interact() {
            // Requires a selection. Drone interactions are forwarded and do not set
            // m_interactedWithObject, so they never change IsInteracting.
            if (SelectedInteractable.IsDroneInteraction) {
                m_droneComponent.DroneLogic.InteractionLogic.AddInteractable(SelectedInteractable);
                return;
            }
            m_interactedWithObject = SelectedInteractable;
            // Requirements are processed only when CanExecute holds, and they run before Interact;
            // otherwise the object is told that the attempt failed.
            if (m_interactedWithObject.CanExecute) {
                m_interactedWithObject.ProcessRequirements();
                m_interactedWithObject.Interact(OwnerNullable);
            }
            else {
            	m_interactedWithObject.OnInteractFailed();
            }
        }

        protected override void OnInteractionStarted(InteractableObject interactable) {
            // These callbacks can arrive for any interactable, so only the object this component
            // started changes IsInteracting.
            if (m_interactedWithObject == interactable) {
                IsInteracting = true;
            }
        }

        protected override void OnInteractionFinished(InteractableObject interactable) {
            if (m_interactedWithObject == interactable) {
                IsInteracting = false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A linear scan over the candidate set. Because only a strictly greater distance is
        /// skipped, a tie goes to the candidate enumerated later, and HashSet order is unspecified.
        /// Two objects both 2.0 units away can therefore win in either order. An empty set, or one
        /// with no qualifying entries, returns null.
        /// </summary>
        private InteractableObject GetClosestInteractable() {
            InteractableObject closestInteractable = null;
            // Starting at infinity means the first qualifying candidate is always taken.
            float closestDistance = float.PositiveInfinity;
            Vector3 currentPosition = transform.position;

            foreach (var interactable in m_activeInteractables) {
                if (!CanInteractWith(interactable)) {
                    continue;
                }
                float distance = Vector3.Distance(interactable.transform.position, currentPosition);

                if (distance > closestDistance) {
                    continue;
                }
                closestInteractable = interactable;
                closestDistance = distance;
            }

            return closestInteractable;
        }

        /// <summary>
        /// Tests one bit of the mask. For example, layer 8 gives 1 &lt;&lt; 8 = 256, so the check
        /// passes only when bit 8 of the LayerMask is set.
        /// </summary>
        private bool IsValidLayer(int layerIndex) {
            var layerMask = (int)LayerMask;
            var layerValue = 1 << layerIndex;

            return (layerMask & layerValue) == layerValue;
        }

        #endregion

        #region IContextualInteraction

        /// <summary>
        /// Changing the context does not reselect by itself; the next Update recomputes which
        /// candidates qualify.
        /// </summary>
        public void SetContext(IInteractionContextProvider provider) {
            m_interactionContext = provider.InteractionContext;
        }

        public void ResetContext() {
            m_interactionContext = null;
        }

        #endregion

        /// <summary>
        /// Null-conditional, so callers can pass an empty selection.
        /// </summary>
        private static void ChangeInteractableViewState(InteractableObject interactable, InteractionViewState state) {
            interactable?.ChangeViewState(state);
        }
    }
}
