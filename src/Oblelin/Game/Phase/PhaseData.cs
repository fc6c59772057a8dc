/*
 * ECS components holding the current day number and whether the phase is Morning or Evening.
 */
using Unity.Entities;
using Unity.Properties;

namespace Oblelin.Game.Phase
{
    public struct CurrentDayComponent : IComponentData
    {
        public int Value;
    }

    public struct CurrentPhaseComponent : IComponentData
    {
        public DayPhase Value;
    }

    public enum DayPhase
    {
        Morning,
        Evening
    }
}
