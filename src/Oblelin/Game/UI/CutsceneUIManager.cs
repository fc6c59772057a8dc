/*
 * Shows the cutscene widget while at least one cutscene that hides the game UI is playing. The
 * manager listens for the play event on the event bus from awake until destroy, and it ignores
 * cutscenes that keep the UI visible. Each hiding cutscene adds one to a counter and gets its own
 * stop handler, which subtracts one and removes itself. The widget is hidden only when the counter
 * returns to zero.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Cutscene;
using UnityEngine;
using Oblelin.Engine.ActionGraph.Nodes;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Shows the cutscene widget while cutscenes that hide the game UI are playing.
    /// </summary>
    public class CutsceneUIManager : MonoSingleton<CutsceneUIManager>
    {
        [SerializeField] private CutsceneUI m_cutsceneUI;

        /// <summary>
        /// Number of hiding cutscenes that have started and not yet stopped; IsActive reads it.
        /// </summary>
        private int m_hidingCutscenes;

        public bool IsActive() => m_hidingCutscenes > 0;

        protected override void OnAwake()
        {
            base.OnAwake();
            EventBus.AddListener<ICutscene>(CutsceneEvents.PLAY_CUTSCENE, OnCutscenePlay);
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            EventBus.RemoveListener<ICutscene>(CutsceneEvents.PLAY_CUTSCENE, OnCutscenePlay);
        }

        private void OnCutscenePlay(ICutscene cutscene)
        {
            if (cutscene.DisplayUI)
            {
                return;
            }

            m_hidingCutscenes++;
            cutscene.OnStop += OnStop;
            m_cutsceneUI.Show();

            // The local function captures this cutscene, so each play has its own handler. With
            // two overlapping cutscenes, the first stop leaves the count at 1 and the widget stays
            // shown.
            void OnStop()
            {
                cutscene.OnStop -= OnStop;
                m_hidingCutscenes--;
                if (m_hidingCutscenes == 0)
                {
                    m_cutsceneUI.Hide();
                }
            }
        }
    }
}
