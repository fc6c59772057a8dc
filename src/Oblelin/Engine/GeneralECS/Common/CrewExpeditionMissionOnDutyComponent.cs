using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// An employee away on an expedition. SlotIndex is the required archetype slot the employee
    /// meets, or -1 when none.
    /// </summary>
    public struct CrewExpeditionMissionOnDutyComponent : IComponentData
    {
        public int SlotIndex;
    }
}
