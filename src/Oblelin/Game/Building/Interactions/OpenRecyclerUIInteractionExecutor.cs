/*
 * Building console interaction that opens the recycler window in the current modal container, sets
 * it up with the building's parent entity and passes InvokeOnFinished as the container's second
 * callback.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI.Production;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenRecyclerUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<RecyclerWindowUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(RecyclerWindowUI recyclerUI)
        {
            recyclerUI.Setup(ParentEntity);
        }
        
    }
}
