using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an entity whose ChildEntityGroup children live as long as it does; once the marker is
    /// gone (the entity destroyed), ChildEntityGroupSystem destroys the children.
    /// </summary>
    public struct HasChildrenComponent : IComponentData
    {
    }
}
