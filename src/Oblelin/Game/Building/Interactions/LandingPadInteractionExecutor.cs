/*
 * Landing pad console that, unlike its base, is usable at once and stays usable when the player
 * leaves the building; interacting opens the landing pad window for the parent building.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor.UI;
using Game.General.Scripts.New_Interactions;

namespace Oblelin.Game.Building.Interactions
{
    public class LandingPadInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void Init(Oblelin.Game.Interactions.InteractableObject interactableObject)
        {
            base.Init(interactableObject);

            // Overrides the false set by the base Init.
            InteractableObject.IsInteractable = true;
        }

        protected override void OnPlayerExitBuilding(BuildingController controller)
        {
            // The pad stays interactable when the player leaves the building.
        }

        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {          
            // InvokeOnFinished is passed as the window's second callback, after SetupWindow.
            ModalWindowContainer.AddWindowToCurrentContainer<LandingPadWindowUI>(SetupWindow, () => InvokeOnFinished());
        }

        private void SetupWindow(LandingPadWindowUI landingpadUI)
        {
            landingpadUI.Setup(ParentEntity);
        }
    }
}
