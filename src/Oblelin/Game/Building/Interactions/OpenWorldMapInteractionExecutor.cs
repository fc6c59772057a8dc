/*
 * Building console interaction that pushes the world map through the UI manager with an
 * instant-hide transition and calls OnScreenOpen on it.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.UI.WorldMap;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenWorldMapInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            // During a derelict repair, returns before opening the map or calling
            // InvokeOnFinished.
            if (DerelictBuilding.IsRepairInProgress)
            {
                return;
            }
            MonoSingleton<UIManager>.Instance.TryPush<WorldMapUI>(TransitionType.HideInstant, (WorldMapUI window) =>
            {
                window.OnScreenOpen();
            }, InvokeOnFinished);
        }
    }
}
