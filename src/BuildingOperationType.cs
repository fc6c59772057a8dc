/// <summary>
/// Bit mask of the operations a building animates; an animation controller switches every
/// BuildingOperationCommon whose type shares a bit with its own.
/// </summary>
[System.Flags]
public enum BuildingOperationType
{
    Active = 1 << 0,
    Light = 1 << 1,
    Solar = 1 << 2,
    Wind = 1 << 3,
}
