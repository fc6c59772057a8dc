/*
 * Keeps minimap markers for interactables of one serialized InteractionType. On enable it
 * subscribes to registration, deregistration and view-state events, then seeds the existing
 * targets. Fishing targets come from the FishData fishing points; every other type comes from the
 * interactable container filtered by type. Later registrations are filtered by the same type, and
 * a failed add is logged, cleaned up and retried once after 0.5 seconds. On disable it
 * unsubscribes and clears every marker.
 */
using System.Collections;
using Oblelin.Engine.Events;
using Oblelin.Game.Fishing;
using Oblelin.Game.Interactions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapInteractionUI : MinimapMarkerDrawer<InteractableObject, MinimapInteractionMarker>
    {
        /// <summary>
        /// Chooses both the initial seed and the type that later registrations must match.
        /// </summary>
        [SerializeField] private InteractionType m_interactionType;

        protected override Vector3 GetTargetPosition(InteractableObject target)
        {
            return target.MinimapPosition;
        }

        private void OnEnable()
        {
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_REGISTERED, OnInteractableRegistered);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, RemoveMarker);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnViewStateChanged);

            // In the non-fishing branch this list is replaced by the new list that FindAll
            // returns.
            var interactableTargets = new System.Collections.Generic.List<InteractableObject>();
            if (m_interactionType == Oblelin.Game.Interactions.InteractionType.Fishing)
            {
                var fishingPoints = Engine.Singleton<FishData>.Instance.GetFishingInteractionPoints();
                foreach (var t in fishingPoints)
                {
                    // Each fishing point supplies its interactable through GetInteractableObject.
                    interactableTargets.Add(t.GetInteractableObject());
                }
            }
            else
            {
                interactableTargets = global::Game.General.Scripts.New_Interactions.InteractableObjectContainer.InteractableObjects.FindAll(t => t.InteractionType == m_interactionType);
            }
            
            Initialize(interactableTargets);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_REGISTERED, OnInteractableRegistered);
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, RemoveMarker);
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnViewStateChanged);

            Clear();
        }

        private void OnViewStateChanged(InteractableObject target)
        {
            // TryGet fails for targets that have no marker, so their view-state changes are
            // ignored.
            if (TryGet(target, out var marker))
            {
                marker.Refresh();
            }
        }

        private void OnInteractableRegistered(InteractableObject target)
        {
            // Deregistration calls RemoveMarker without this type check.
            if (target.InteractionType == m_interactionType)
            {
                try
                {
                    AddMarker(target);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    // Clears any partial marker before the delayed retry; the retry runs
                    // unguarded, so a second failure escapes the coroutine.
                    RemoveMarker(target);
                    StartCoroutine(DelayAddMarker(target));
                }
            }
        }

        private System.Collections.IEnumerator DelayAddMarker(InteractableObject target)
        {
            yield return new WaitForSeconds(0.5f);
            AddMarker(target);
        }

        /// <summary>
        /// Does not call base.IsValid, so the only test here is that the target is non-null.
        /// </summary>
        protected override bool IsValid(InteractableObject target)
        {
            return target != null;
        }
    }
}
