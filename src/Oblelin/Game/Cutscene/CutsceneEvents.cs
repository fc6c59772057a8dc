using Oblelin.Engine.Events;

namespace Oblelin.Game.Cutscene
{
    public class CutsceneEvents
    {
        /// <summary>
        /// Dispatched with the cutscene each time one starts playing.
        /// </summary>
        public static readonly EventBusEvent<ICutscene> PLAY_CUTSCENE = new EventBusEvent<ICutscene>();
    }
}
