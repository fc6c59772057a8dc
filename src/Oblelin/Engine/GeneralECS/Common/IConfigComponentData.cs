using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Component data that an EntityConfig lists and adds to the entities it makes.
    /// </summary>
    public interface IConfigComponentData : IComponentData
    {
    }
}
