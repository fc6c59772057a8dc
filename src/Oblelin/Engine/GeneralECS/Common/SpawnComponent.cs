using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Asks for the entity's object to be spawned.
    /// </summary>
    public struct SpawnComponent : IComponentData
    {
    }
}
