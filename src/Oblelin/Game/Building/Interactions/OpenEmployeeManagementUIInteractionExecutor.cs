/*
 * On interaction start, opens the employee management window through the modal container, sets it
 * up with this building's ParentEntity, and passes InvokeOnFinished to run when the window
 * finishes.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.General.Scripts.Player.Base;
using General.DataStructures;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenEmployeeManagementUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<EmployeeManagementWindowUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(EmployeeManagementWindowUI visitorManageWindowUI)
        {
            visitorManageWindowUI.Setup(ParentEntity);
        }
    }
}
