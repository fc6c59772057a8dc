using Oblelin.Engine.Database;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// An item an employee asks for.
    /// </summary>
    public struct EmployeeItemNeedComponent : IComponentData
    {
        public ConfigId Id;
        public int Quantity;
    }
}
