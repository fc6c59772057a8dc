using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Transform
{
    /// <summary>
    /// Marks an entity whose object's transform follows its LocalToWorld every frame.
    /// </summary>
    public struct DynamicTransformComponent : IComponentData
    {
    }
}
