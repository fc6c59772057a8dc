/*
 * On interaction start, opens the visitor shop window through the modal container, sets it up with
 * this building's ParentEntity, and passes InvokeOnFinished as the finish callback.
 */
using Oblelin.Engine.UI;
using Game.General.Scripts.Player.Base;
using Oblelin.Game.UI;
using General.DataStructures;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenShopUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<VisitorShopUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(VisitorShopUI visitorShopUI)
        {
            visitorShopUI.Setup(ParentEntity);
        }
    }
}
