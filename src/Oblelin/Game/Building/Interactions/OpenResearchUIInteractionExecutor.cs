/*
 * Building console interaction that opens the research window in the current modal container,
 * gives it the building's parent entity, and passes InvokeOnFinished as the second callback.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenResearchUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<ResearchUI>(  SetupWindow,InvokeOnFinished);

        }

        private void SetupWindow(ResearchUI window)
        {
            window.Setup(ParentEntity);
        }
    }
}
