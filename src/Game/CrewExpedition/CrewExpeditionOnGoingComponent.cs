using Unity.Entities;

namespace Game.CrewExpedition
{
    /// <summary>
    /// A mission under way: the days until it ends and its chance of success, 0 to 1, fixed when
    /// the crew set out.
    /// </summary>
    public struct CrewExpeditionOnGoingComponent : IComponentData
    {
        public uint DaysLeft;
        public float WinningPossibility;
    }
}
