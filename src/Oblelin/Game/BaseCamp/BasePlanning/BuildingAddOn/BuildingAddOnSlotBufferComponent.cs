/*
 * Dynamic buffer element pairing an add-on entity with a slot index.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

public struct BuildingAddOnSlotBufferComponent : IBufferElementData
{
    public Entity AddOnEntity;
    public int SlotIndex;
}
