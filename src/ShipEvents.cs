using Oblelin.Engine.Events;
using Unity.Entities;

public class ShipEvents
{
    /// <summary>
    /// Dispatched with the ship entity once it has landed on a pad.
    /// </summary>
    public static readonly EventBusEvent<Entity> SHIP_LANDED = new EventBusEvent<Entity>();
}
