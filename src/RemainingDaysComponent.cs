using Unity.Entities;

/// <summary>
/// Days a ship still stays; it leaves when the count reaches zero.
/// </summary>
public struct RemainingDaysComponent : IComponentData
{
    public int Value;
}
