using Unity.Entities;

namespace Oblelin.Engine.ZoneManagement
{
    /// <summary>
    /// Marks a zone entity whose zone objects were spawned.
    /// </summary>
    public struct ZoneObjectsSpawnedComponent : IComponentData
    {
    }
}
