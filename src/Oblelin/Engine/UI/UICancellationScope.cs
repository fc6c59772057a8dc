/*
 * Owns a cancellation token that is cancelled when a cancel input action fires, when a master
 * token is cancelled, on an explicit Cancel call, or when the application quits. Each scope sits
 * in a static registry from construction until Dispose, which is how the quit hook reaches it.
 * Dispose stops the pending input and master-token waits and marks the scope finished, which is
 * what CancelWait waits for.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.UI
{
    public class UICancellationScope : IDisposable, IUIProcess
    {
        /// <summary>
        /// Reading it after Dispose throws ObjectDisposedException, because the source is disposed
        /// there.
        /// </summary>
        public CancellationToken Token => m_tokenSource.Token;
        public bool Finished => m_disposed;

        /// <summary>
        /// Returns a new, already finished process each time, whose default token is never
        /// cancelled.
        /// </summary>
        public static IUIProcess Empty => new EmptyCancelScope();
        
        private static HashSet<UICancellationScope> m_activeScopes = new HashSet<UICancellationScope>();

        [RuntimeInitializeOnLoadMethod]
        private static void CancelOnQuit()
        {
            Application.quitting += OnQuitting;
        }

        private static void OnQuitting()
        {
            // Runs once per quit; every scope still registered is cancelled but not disposed.
            Application.quitting -= OnQuitting;
            
            foreach (var scope in m_activeScopes) {
                scope.Cancel();
            }
        }

        private CancellationTokenSource m_tokenSource = new CancellationTokenSource();
        private CancellationTokenSource m_inputTaskSource = new CancellationTokenSource();
        private CancellationTokenSource m_waitForMasterTokenTaskSource = new CancellationTokenSource();
        private Task m_waitForInput;
        private CancellationToken m_masterToken;
        private Task m_waitForMasterToken;
        private Action m_onCancel;

        private bool m_disposed; 

        public UICancellationScope(InputAction cancelAction)
        {
            // CancelInput runs when the input wait ends, including when Dispose cancels it.
            m_waitForInput = UITaskUtils.WaitForInput(cancelAction, m_inputTaskSource.Token)
                    .UnityDebugCatch<Exception>()
                    .UnityContinueWith(CancelInput);
            
            m_activeScopes.Add(this);
        }

        public UICancellationScope(CancellationToken masterToken)
        {
            m_masterToken = masterToken;
            m_waitForMasterToken = WaitForMasterToken();
            m_activeScopes.Add(this);
        }

        public UICancellationScope(InputAction cancelAction, CancellationToken masterToken, Action onCancel = null)
        {
            m_onCancel = onCancel;
            
            m_waitForInput = UITaskUtils.WaitForInput(cancelAction, m_inputTaskSource.Token)
                    .UnityDebugCatch<Exception>()
                    .UnityContinueWith(CancelInput);
            
            m_masterToken = masterToken;
            m_waitForMasterToken = WaitForMasterToken().UnityDebugCatch<Exception>();
            
            m_activeScopes.Add(this);
        }
        
        public UICancellationScope()
        {
            m_activeScopes.Add(this);
        }
        /// <summary>
        /// Polls the master token once per Task.Yield instead of registering a callback, and exits
        /// quietly when Dispose cancels m_waitForMasterTokenTaskSource.
        /// </summary>
        private async Task WaitForMasterToken()
        {
            while (!m_masterToken.IsCancellationRequested)
            {
                if (m_waitForMasterTokenTaskSource.IsCancellationRequested) {
                    return; // Dispatched from Dispose()
                }

                await Task.Yield();
            }
           
            // Does nothing when the scope was disposed before this poll saw the master token.
            Cancel();
        }

        /// <summary>
        /// Before Dispose every call reruns m_onCancel, since only m_disposed guards it; afterwards
        /// it does nothing.
        /// </summary>
        public void Cancel()
        {
            if (!m_disposed)
            {
                m_tokenSource.Cancel();
                m_onCancel?.Invoke();
            }
        }

        private void CancelInput()
        {
            // A cancelled input source means Dispose ended the wait, which must not count as a
            // cancel press.
            if (!m_inputTaskSource.IsCancellationRequested) {
                m_tokenSource.Cancel();
                m_onCancel?.Invoke();
            }
            m_inputTaskSource.Dispose();
        }

        public void Dispose()
        {
            if (m_disposed) {
                return;
            }
            
            m_activeScopes.Remove(this);
            
            if (m_waitForInput != null && !m_waitForInput.IsCompleted) {
                m_inputTaskSource.Cancel();
            }

            if (m_waitForMasterToken != null && !m_waitForMasterToken.IsCompleted && !m_waitForMasterTokenTaskSource.IsCancellationRequested) {
                m_waitForMasterTokenTaskSource.Cancel();
            }
            
            // m_inputTaskSource is left for CancelInput to dispose when the input wait finishes.
            m_tokenSource.Dispose();
            m_waitForMasterTokenTaskSource.Dispose();
            m_disposed = true;
        }

        /// <summary>
        /// Does not dispose the scope: it waits until IsDisposed is true, which only Dispose sets,
        /// so the scope's owner must still dispose it for this to finish.
        /// </summary>
        public async Task CancelWait()
        {
            Cancel();
            await UITaskUtils.WaitUntil(IsDisposed);
        }

        public bool IsDisposed()
        {
            return m_disposed;
        }
        
        private struct EmptyCancelScope : IUIProcess
        {
            public bool Finished => true;

            public CancellationToken Token => default;

            public void Cancel() { }
            public Task CancelWait() => Task.CompletedTask;
        }
    }
}
