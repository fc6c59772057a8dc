/*
 * On interaction start, opens the dormitory window through the modal container, sets it up with
 * this building's ParentEntity, and passes InvokeOnFinished as the finish callback.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.General.Scripts.Player.Base;
using General.DataStructures;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenDormitoryUIExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<DormitoryUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(DormitoryUI dormitoryUI)
        {
            dormitoryUI.Setup(ParentEntity);
        }
    }
}
