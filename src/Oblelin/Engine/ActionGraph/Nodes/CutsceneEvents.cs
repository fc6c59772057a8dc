using Oblelin.Engine.Events;
using Oblelin.Game.Cutscene;

namespace Oblelin.Engine.ActionGraph.Nodes
{
    public static class CutsceneEvents
    {
        /// <summary>
        /// Asks for the given cutscene to be played.
        /// </summary>
        public static readonly EventBusEvent<ICutscene> PLAY_CUTSCENE = new EventBusEvent<ICutscene>();
    }
}
