using Unity.Entities;

namespace Oblelin.Game.Phase
{
    /// <summary>
    /// Tag put on the day entity for the one frame in which the day advances; the systems that
    /// act once per day require it for their update.
    /// </summary>
    public struct NextDayComponent : IComponentData
    {
    }
}
