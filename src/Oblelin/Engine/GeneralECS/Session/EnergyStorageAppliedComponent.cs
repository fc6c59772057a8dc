using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Session
{
    /// <summary>
    /// Marks an energy storage whose capacity is counted in its zone.
    /// </summary>
    public struct EnergyStorageAppliedComponent : IComponentData
    {
    }
}
