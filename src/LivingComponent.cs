using Unity.Entities;

/// <summary>
/// Where a visitor or employee lives: the housing building and the room in it.
/// </summary>
public struct LivingComponent : IComponentData
{
    public Entity LivingAt;
    public Entity LivingAtRoom;
}
