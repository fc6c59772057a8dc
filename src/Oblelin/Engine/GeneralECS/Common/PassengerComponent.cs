using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// One passenger of a spaceship.
    /// </summary>
    public struct PassengerComponent : IBufferElementData
    {
        public Entity Passenger;
    }
}
