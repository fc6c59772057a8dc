using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Added by SpawnSystem once an entity's GameObject has been spawned.
    /// </summary>
    public struct SpawnedComponent : IComponentData
    {
    }
}
