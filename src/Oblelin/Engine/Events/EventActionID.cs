/*
 * Ids of event actions for base, zone and cinematic milestones.
 */
namespace Oblelin.Engine.Events
{
    public enum EventActionID
    {
        BaseLoaded,
        ZoneLoaded,
        CinematicStarted,
        CinematicFinished
    }
}
