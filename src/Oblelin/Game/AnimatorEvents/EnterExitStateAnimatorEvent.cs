using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents {
    /// <summary>
    /// Raises InState true once the state is entered and false when it is left, then waits for the
    /// next entry.
    /// </summary>
    public class EnterExitStateAnimatorEvent : AnimatorEvent {

        private WaitForEndOfFrame m_waitForEndOfFrame;

        protected override void Awake() {
            base.Awake();
            m_waitForEndOfFrame = new WaitForEndOfFrame();
        }

        protected override IEnumerator Track() {
            while (true) {
                // Waiting one frame before each check keeps the loop from running within a single
                // frame.
                yield return null;

                while (NotInState()) {
                    // While outside the state, wait a frame and check again.
                    yield return null;
                }
       
                Invoke(new EnterExitStateAnimatorEventArgs { InState = true });

                while (IsInState()) {
                    yield return m_waitForEndOfFrame;
                }
       
                Invoke(new EnterExitStateAnimatorEventArgs { InState = false });
            }
        }
    }
    public class EnterExitStateAnimatorEventArgs : AnimatorEventArgs {
        public bool InState { get; set; }
    }
}
