using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// One job slot of a building: its index in the building config's JobSlots and the employee
    /// staffing it (Entity.Null when empty).
    /// </summary>
    public struct JobSlotData : IBufferElementData
    {
        public int SlotIndex;
        public Entity CompanionEntity;
    }
}
