using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an employee sent on a crew expedition, in the given slot.
    /// </summary>
    public struct CrewExpeditionMissionOnDutyComponent : IComponentData
    {
        public int SlotIndex;
    }
}
