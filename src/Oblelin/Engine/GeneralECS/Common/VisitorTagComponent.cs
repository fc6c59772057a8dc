using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a visitor not (yet) hired.
    /// </summary>
    public struct VisitorTagComponent : IComponentData
    {
    }
}
