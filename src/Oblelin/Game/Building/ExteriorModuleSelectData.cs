using Unity.Entities;

namespace Oblelin.Game.Building;

/// <summary>
/// Payload of BuildingEvents.EXTERIOR_MODULE_SELECTED: the chosen module and the building it is
/// placed on.
/// </summary>
public struct ExteriorModuleSelectData
{
    public ExteriorModuleConfig Config;
    public Entity BelongToBuilding;
}
