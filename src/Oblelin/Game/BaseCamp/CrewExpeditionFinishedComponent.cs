using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// A mission whose days have run out, waiting for its result to be collected.
    /// </summary>
    public struct CrewExpeditionFinishedComponent : IComponentData
    {
        public bool IsSuccess;
    }
}
