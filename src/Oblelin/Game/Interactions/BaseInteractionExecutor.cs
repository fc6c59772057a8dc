/*
 * Abstract base for the component that carries out an interaction's effect. Init stores the owning
 * InteractableObject. CanExecute checks the requirement container, and ConsumeRequirements is a
 * separate call, so the caller decides whether to check before consuming. OnInteractStart runs the
 * subclass effect, and a subclass signals completion through InvokeOnFinished, which raises
 * OnFinished for whoever subscribed.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Interactions.InteractionRequirements;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public abstract class BaseInteractionExecutor : MonoBehaviour
    {
        public System.Action OnFinished;
        
        protected InteractableObject InteractableObject { get; private set; }
        public virtual InteractionType InteractionType => InteractionType.General;
        public virtual BuildingConsoleType BuildingConsoleType => BuildingConsoleType.None;
        public virtual ConfigId ConfigId => ConfigId.Empty;
        public virtual string ObjectName => string.Empty;
        public virtual uint APCost => 0;

        /// <summary>
        /// Starts empty and this class adds nothing to it, so until requirements are added
        /// CanExecute returns true and consuming does nothing.
        /// </summary>
        public InteractionRequirementContainer RequirementContainer { get; } = new();

        protected void InvokeOnFinished()
        {
            // The null-conditional call makes finishing with no subscriber a no-op.
            OnFinished?.Invoke();
        }
        
        public virtual void Init(InteractableObject interactableObject)
        {
            InteractableObject = interactableObject;
        }

        public bool CanExecute()
        {
            return RequirementContainer.AreRequirementsMet();
        }

        public void ConsumeRequirements()
        {
            RequirementContainer.ConsumeRequirements();
        }

        public abstract void OnInteractStart(MapNullable<BaseCharacterLogic> character);

        public virtual void OnInteractFailed()
        {
        }
    }
}
