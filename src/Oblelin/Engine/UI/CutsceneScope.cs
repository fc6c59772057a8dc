/*
 * Scopes a cutscene's lifetime: constructing it passes itself to CutsceneLogic.Play, Skip cancels
 * Token so code awaiting the cutscene can stop early, and Dispose raises OnStop and releases the
 * token source.
 */
using Oblelin.Game.Cutscene;
using System;
using System.Threading;

namespace Oblelin.Engine.UI
{
    public class CutsceneScope : IDisposable, ICutscene
    {
        public event Action OnStop;
        private bool m_disposed = false;
        private bool m_displayUI;
        private CancellationTokenSource m_tokenSource = new CancellationTokenSource();

        public CancellationToken Token => m_tokenSource.Token;
        bool ICutscene.DisplayUI => m_displayUI;

        public CutsceneScope(bool displayUI)
        {
            m_displayUI = displayUI;
            CutsceneLogic.Play(this);
        }

        public void Dispose()
        {
            // The m_disposed guard turns later Dispose calls into no-ops, so OnStop fires at most
            // once, and Skip does nothing once the token source has been disposed.
            if (!m_disposed)
            {
                m_disposed = true;
                OnStop?.Invoke();
                m_tokenSource.Dispose();
            }
        }

        public void Skip()
        {
            if (!m_disposed)
            {
                m_tokenSource.Cancel();
            }
        }

        void ICutscene.Play()
        {
            // It's already playing
        }
    }
}
