/*
 * Cinematic events; Started is zero and Finished is one.
 */
namespace Oblelin.Game.Cinematic;

public enum CinematicEventType
{
    Started,
    Finished,
}
