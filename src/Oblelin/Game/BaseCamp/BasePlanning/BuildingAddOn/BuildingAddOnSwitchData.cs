/*
 * Plain struct pairing a slot index and an add-on index with a building entity.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

public struct BuildingAddOnSwitchData
{
    public int SlotIndex;
    public int AddOnIndex;
    public Entity BuildingEntity;
}
