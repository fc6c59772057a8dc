using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Put on a landing pad while a spaceship stands on it.
    /// </summary>
    public struct SpaceshipLandedComponent : IComponentData
    {
        public Entity Spaceship;
    }
}
