/*
 * Config action that switches the UI to the world map with an instant hide transition and starts
 * the outpost end flow on the new screen. It then unloads the current zone.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.UI.WorldMap;
using UnityEngine;

[CreateAssetMenu(fileName = "ReturnToBaseActionConfig", menuName = "Oblelin/Config/Actions/ReturnToBaseActionConfig")]
public class ReturnToBaseActionConfig : ActionConfig
{
    public override void ExecuteAction()
    {
        // The zone unload is chained as a continuation, so it runs only after the SetScreen
        // operation completes.
        MonoSingleton<UIManager>.Instance
            .SetScreen<WorldMapUI>(TransitionType.HideInstant, (worldMapUI) => worldMapUI.StartOutpostEndFlow())
            .UnityContinueWith(()=>
            {
                ZoneManager.Instance.UnloadZone();
            });

    }
}
