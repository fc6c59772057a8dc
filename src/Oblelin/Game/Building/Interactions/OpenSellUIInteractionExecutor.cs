/*
 * Building console interaction that opens the sell window in the current modal container with no
 * setup callback, passing only InvokeOnFinished.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor.UI;
namespace Oblelin.Game.Building.Interactions
{
    public class OpenSellUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<OblelinSellWindowUI>(null,InvokeOnFinished);
        }
    }
}
