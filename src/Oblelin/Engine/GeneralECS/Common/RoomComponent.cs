using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a room entity of a building.
    /// </summary>
    public struct RoomComponent : IComponentData
    {
    }
}
