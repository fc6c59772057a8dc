/*
 * Visitor interaction logic whose overrides all do nothing; IsInteracting stays false unless
 * assigned through its protected setter.
 */
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player.Base;

namespace Game.Visitor.Scripts
{
    public class VisitorInteractionLogic : BaseInteractionLogic
    {
        public override bool IsInteracting      { get; protected set; }

        public override void Interact() { }

        public override void SelectInteractable() { }

        protected override void OnInteractionStarted(InteractableObject interactable) { }

        protected override void OnInteractionFinished(InteractableObject interactable) { }
    }
}
