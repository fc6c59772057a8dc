/*
 * Building console interaction that opens the crew expedition window, sets it up with the
 * building's parent entity, and passes InvokeOnFinished to the window container as its second
 * callback.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI.CrewExpedition;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenExpeditionUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<CrewExpeditionWindowUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(CrewExpeditionWindowUI window)
        {
            window.Setup(ParentEntity);
        }
    }
}
