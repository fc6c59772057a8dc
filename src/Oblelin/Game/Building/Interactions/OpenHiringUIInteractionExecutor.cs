/*
 * On interaction start, opens the employee hiring window through the modal container, sets it up
 * with this building's ParentEntity, and passes InvokeOnFinished to run when the window finishes.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.General.Scripts.Player.Base;
using General.DataStructures;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenHiringUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<EmployeeHiringWindowUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(EmployeeHiringWindowUI visitorManageWindowUI)
        {
            visitorManageWindowUI.Setup(ParentEntity);
        }
    }
}
