using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The building and job slot an employee is assigned to.
    /// </summary>
    public struct CompanionBuildingAssigningComponent : IComponentData
    {
        public Entity Building;
        public int JobSlotIndex;
    }
}
