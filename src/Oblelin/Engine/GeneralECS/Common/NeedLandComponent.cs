using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a new spaceship that still has to play its landing.
    /// </summary>
    public struct NeedLandComponent : IComponentData
    {
    }
}
