using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an entity whose ChildEntityGroup lists its children; once it is gone (the entity
    /// destroyed), ChildEntityGroupSystem destroys the children.
    /// </summary>
    public struct HasChildrenComponent : IComponentData
    {
    }
}
