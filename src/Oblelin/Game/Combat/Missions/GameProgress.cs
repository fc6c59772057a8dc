/*
 * Mission timer enums: what a timeout does to mission status, and how the timer is shown.
 */
namespace Oblelin.Game.Combat.Missions
{
    public enum TimeoutStatusAction
    {
        Continue = 0,
        Fail = 1,
        Succeed = 2
    }

    public enum TimerDisplayMode
    {
        Hidden,
        Elapsed,
        Remaining,
        Proportion
    }
}
