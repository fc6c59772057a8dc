/*
 * Static event keys for the event bus. They cover the interaction lifecycle: start and finish,
 * active and view state changes, destruction, registration, tooltip show and hide, entering an
 * interaction context, and items taken by an interaction.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Game.General.Scripts.New_Interactions;

namespace Oblelin.Game.Interactions
{
    public class InteractionEvents
    {
        public static readonly EventBusEvent<InteractableObject> ON_INTERACT_STARTED = new();
        public static readonly EventBusEvent<InteractableObject> ON_INTERACT_FINISHED = new();
        /// <summary>
        /// The payload pairs the interactable with its new active flag. It is raised from the
        /// IsInteractable setter, and with false from OnDisable.
        /// </summary>
        public static readonly EventBusEvent<(InteractableObject, bool)> ON_INTERACTABLE_ACTIVE_CHANGED = new();
        public static readonly EventBusEvent<InteractableObject> ON_INTERACTABLE_DESTROYED = new();
        public static readonly EventBusEvent<InteractableObject> ON_INTERACTABLE_VIEW_STATE_CHANGED = new();
        public static readonly EventBusEvent<InteractableObject> ON_INTERACTABLE_REGISTERED = new();
        public static readonly EventBusEvent<InteractableObject> ON_INTERACTABLE_DEREGISTERED = new();
        public static readonly EventBusEvent<InteractableObject> SHOW_INTERACTABLE_TOOLTIP = new();
        public static readonly EventBusEvent<InteractableObject> HIDE_INTERACTABLE_TOOLTIP = new();
        
        public static readonly EventBusEvent<IInteractionContextProvider> ON_ENTERED_INTERACTION_CONTEXT = new();
        
        public static readonly EventBusEvent<ItemQuantity> ON_INTERACTION_TAKE_ITEM = new();
    }
}
