using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a zone entity whose object is spawned when its zone loads.
    /// </summary>
    public struct NeedSpawnOnLoadComponent : IComponentData
    {
    }
}
