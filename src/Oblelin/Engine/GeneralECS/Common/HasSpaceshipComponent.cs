using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The spaceship a visitor came with.
    /// </summary>
    public struct HasSpaceshipComponent : IComponentData
    {
        public Entity Ship;
    }
}
