/*
 * A global list of interactables, where registering and deregistering dispatch matching events. A
 * game clear empties the list without dispatching any deregister events.
 */
namespace Game.General.Scripts.New_Interactions
{
    using System.Collections.Generic;
    using Oblelin.Engine.Events;
    using Oblelin.Game;
    using Oblelin.Game.Interactions;

    public static class InteractableObjectContainer
    {
        /// <summary>
        /// The clear listener is attached only when the class is first used.
        /// </summary>
        static InteractableObjectContainer()
        {
            EventBus.AddListener(GameEvents.CLEAR_GAME, OnClearGame);
        }

        public static List<InteractableObject> InteractableObjects { get; private set; } = new(1000);

        private static void OnClearGame()
        {
            InteractableObjects.Clear();
        }

        public static void Register(InteractableObject interactableObject)
        {
            InteractableObjects.Add(interactableObject);
            EventBus.Dispatch(InteractionEvents.ON_INTERACTABLE_REGISTERED, interactableObject);
        }

        public static void Deregister(InteractableObject interactableObject)
        {
            // The deregister event is dispatched even if the object was not in the list.
            // Duplicates allowed by Register need one Deregister each.
            InteractableObjects.Remove(interactableObject);
            EventBus.Dispatch(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, interactableObject);
        }
    }
}
