using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a hired employee.
    /// </summary>
    public struct EmployeeTagComponent : IComponentData
    {
    }
}
