using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The landing pad a spaceship is given.
    /// </summary>
    public struct HasLandingPadComponent : IComponentData
    {
        public Entity LandingPad;
    }
}
