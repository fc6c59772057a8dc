using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.ActionGraph.Nodes;

namespace Oblelin.Game.Cutscene
{
    /// <summary>
    /// Keeps the cutscenes that are playing; each one is dropped when it raises OnStop.
    /// </summary>
    public static class CutsceneLogic
    {
        private static readonly List<ICutscene> m_activeCutscenes = new List<ICutscene>();

        public static bool HasActiveCutscenes => m_activeCutscenes.Count > 0;

        /// <summary>
        /// Registers the cutscene, plays it and announces it. Playing one that is already
        /// registered only plays and announces it again.
        /// </summary>
        public static void Play(ICutscene cutscene)
        {
            if (!m_activeCutscenes.Contains(cutscene))
            {
                m_activeCutscenes.Add(cutscene);
                cutscene.OnStop += OnStop;
            }

            cutscene.Play();
            EventBus.Dispatch(CutsceneEvents.PLAY_CUTSCENE, cutscene);

            void OnStop()
            {
                cutscene.OnStop -= OnStop;
                m_activeCutscenes.Remove(cutscene);
            }
        }

        /// <summary>
        /// Skips every playing cutscene, the latest first.
        /// </summary>
        public static void Skip()
        {
            var cutscenes = m_activeCutscenes.ToArray();
            for (int i = cutscenes.Length - 1; i >= 0; i--)
            {
                cutscenes[i].Skip();
            }
        }
    }
}
