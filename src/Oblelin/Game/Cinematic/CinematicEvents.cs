/*
 * PLAY_CINEMATIC asks the cinematic with a matching CinematicID to play; CINEMATIC_FINISHED
 * carries that ID once playback ends.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Cinematic
{
    /// <summary>
    /// 基于已有项目Cinematic
    /// </summary>
    public class CinematicEvents
    {
        public static readonly EventBusEvent<CinematicID> PLAY_CINEMATIC = new EventBusEvent<CinematicID>();
        public static readonly EventBusEvent<CinematicID> CINEMATIC_FINISHED = new EventBusEvent<CinematicID>();
    }
}
