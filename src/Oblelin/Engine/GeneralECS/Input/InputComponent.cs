using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Input
{
    /// <summary>
    /// Marks the single shared input entity.
    /// </summary>
    public struct InputComponent : IComponentData
    {
    }
}
