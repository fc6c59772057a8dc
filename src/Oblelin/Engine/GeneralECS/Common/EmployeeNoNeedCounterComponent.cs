using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Days left before a satisfied employee asks for an item again.
    /// </summary>
    public struct EmployeeNoNeedCounterComponent : IComponentData
    {
        public int RemainingDays;
    }
}
