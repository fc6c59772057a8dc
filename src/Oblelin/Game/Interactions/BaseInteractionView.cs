/*
 * Abstract base for an interaction's visual feedback. Init stores the owning InteractableObject,
 * and ChangeState routes each new view state to one abstract handler. The previous state is passed
 * along so a subclass can react to the transition, not just to the target state. OnInteracted is a
 * separate hook that ChangeState never calls.
 */
using Game.General.Scripts.New_Interactions;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public abstract class BaseInteractionView : MonoBehaviour
    {
        protected InteractableObject InteractableObject { get; private set; }

        public virtual void Init(InteractableObject interactableObject)
        {
            InteractableObject = interactableObject;
        }

        public void ChangeState(InteractionViewState prevState, InteractionViewState newState)
        {
            switch (newState)
            {
                // None has no handler, so switching to it leaves the current visuals exactly as
                // they were.
                case InteractionViewState.None:
                    break;
                case InteractionViewState.OutOfRange: 
                    OnOutOfRange(prevState);
                    break;
                case InteractionViewState.InRange:
                    OnInRange(prevState);
                    break;
                case InteractionViewState.Selected: 
                    OnSelected(prevState);
                    break;
            }
        }

        /// <summary>
        /// Initial state of the interactable object.
        /// <para/>
        /// Default state for objects with <see cref="InteractableObject"/> component.
        /// </summary>
        public abstract void OnOutOfRange(InteractionViewState prevState);
        
        public abstract void OnInRange(InteractionViewState prevState);

        public abstract void OnSelected(InteractionViewState prevState);

        public abstract void OnInteracted();
    }
}
