/*
 * Declares the event-bus events for achievements: one carrying a completed AchievementData, one
 * carrying a stat id with an amount, and a payload-free stats reset.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Achievements
{
    public class AchievementEvents
    {
        public static readonly EventBusEvent<AchievementData> ACHIEVEMENT_COMPLETED = new EventBusEvent<AchievementData>();
        public static readonly EventBusEvent<(AchievementStatID, int)> ACHIEVEMENT_STAT_INCREASED = new EventBusEvent<(AchievementStatID, int)>();
        public static readonly EventBusEvent RESET_ACHIEVEMENTS_STATS = new EventBusEvent();
    }
}
