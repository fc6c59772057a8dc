/*
 * Action asset that reads the zone manager's current zone and broadcasts it on the event bus as a
 * custom zone checkpoint event for listeners.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(CustomZoneCheckPointActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(CustomZoneCheckPointActionConfig))]
public class CustomZoneCheckPointActionConfig : ActionConfig
{
    public override void ExecuteAction()
    {
        Zone currentZone = ZoneManager.Instance.CurrentZone;
        EventBus.Dispatch(ZoneEvents.CUSTOM_ZONE_CHECK_POINT, currentZone);
    }
}
