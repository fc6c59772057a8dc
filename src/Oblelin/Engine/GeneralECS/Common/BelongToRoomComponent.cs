using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The room a furniture add-on stands in.
    /// </summary>
    public struct BelongToRoomComponent : IComponentData
    {
        public Entity BelongToRoom;
    }
}
