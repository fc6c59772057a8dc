/*
 * Keeps one minimap marker for each interactable of the Console type. On enable it subscribes to
 * registration, deregistration and view-state events, then seeds markers from the consoles already
 * in the container. On disable it unsubscribes and clears every marker. If adding a marker throws,
 * the exception is logged, any partial marker is removed, and one retry is scheduled 0.5 seconds
 * later.
 */
using Oblelin.Game.Interactions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapConsoleUI : MinimapMarkerDrawer<InteractableObject, MinimapConsoleMarker>
    {
        /// <summary>
        /// Markers are placed at the interactable's MinimapPosition rather than at its transform.
        /// </summary>
        protected override Vector3 GetTargetPosition(InteractableObject target)
        {
            return target.MinimapPosition;
        }

        private void OnEnable()
        {
            Oblelin.Engine.Events.EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_REGISTERED, OnInteractableRegistered);
            Oblelin.Engine.Events.EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, RemoveMarker);
            Oblelin.Engine.Events.EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnViewStateChanged);

            // Only consoles registered before enable are found here; consoles registered later
            // arrive through ON_INTERACTABLE_REGISTERED.
            var interactableTargets = global::Game.General.Scripts.New_Interactions.InteractableObjectContainer.InteractableObjects.FindAll(t => t.InteractionType == InteractionType.Console);
            Initialize(interactableTargets);
        }

        private void OnDisable()
        {
            Oblelin.Engine.Events.EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_REGISTERED, OnInteractableRegistered);
            Oblelin.Engine.Events.EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, RemoveMarker);
            Oblelin.Engine.Events.EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnViewStateChanged);

            Clear();
        }


        private void OnViewStateChanged(InteractableObject target)
        {
            // Targets without a marker, such as interactables that are not consoles, make TryGet
            // fail, so their events are ignored.
            if (TryGet(target, out var marker))
            {
                marker.Refresh();
            }
        }

        private void OnInteractableRegistered(InteractableObject target)
        {
            // Deregistration calls RemoveMarker without this type check.
            if (target.InteractionType == InteractionType.Console)
            {
                try
                {
                    AddMarker(target);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    // Removes whatever the failed attempt left behind before retrying. The retry
                    // has no try block, so a second failure escapes the coroutine.
                    RemoveMarker(target);
                    StartCoroutine(DelayAddMarker(target));
                }
            }
        }

        /// <summary>
        /// A single delayed attempt, 0.5 seconds after the failure.
        /// </summary>
        private System.Collections.IEnumerator DelayAddMarker(InteractableObject target)
        {
            yield return new WaitForSeconds(0.5f);
            AddMarker(target);
        }
    }
}
