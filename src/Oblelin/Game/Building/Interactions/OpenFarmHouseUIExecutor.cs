/*
 * Building console interaction that pushes the farmhouse window into the current modal container
 * and sets it up with the building's parent entity; InvokeOnFinished is handed to the container as
 * the second callback.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.UI.Production;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using Unity.Entities;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenFarmHouseUIExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<FarmHouseUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(FarmHouseUI farmHouseUI)
        {
            farmHouseUI.Setup(ParentEntity);
        }
    }
}
