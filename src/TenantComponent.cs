/*
 * System-state component linking an entity to its tenant; it stays after destruction until
 * removed.
 */
using Unity.Entities;

public struct TenantComponent : ISystemStateComponentData, IComponentData
{
    public Entity Tenant;
}
