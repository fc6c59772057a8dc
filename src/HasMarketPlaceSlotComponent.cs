using Unity.Entities;

/// <summary>
/// The market place slot a merchant has been given.
/// </summary>
public struct HasMarketPlaceSlotComponent : IComponentData
{
    public Entity MarketPlaceSlot;
}
