/// <summary>
/// Ship kinds: visitor ship, the zero default, or merchant ship.
/// </summary>
public enum ShipType
{
    VisitorShip,
    MerchantShip
}
