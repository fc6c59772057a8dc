/*
 * Async waits for UI flows that poll once per Task.Yield until a condition holds: an amount of
 * real time, an EventBus event, an input action, a UnityEvent, a DOTween tween or a predicate.
 * When a wait is cancelled it returns normally instead of throwing, so callers must check the
 * token themselves to tell a cancelled wait from a finished one; only WaitForEvent throws, and
 * only on timeout. Every listener that is added is removed on each exit path. Timing uses
 * Time.realtimeSinceStartup, so delays ignore Time.timeScale.
 */
using Oblelin.Engine.Events;
using DG.Tweening;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.UI
{
    public static class UITaskUtils
    {
        public static async Task SecondsDelay(float seconds, CancellationToken cancellationToken = default)
        {
            // A seconds value of zero or less fails the loop test at once, so the task completes
            // without yielding.
            var deadline = Time.realtimeSinceStartup + seconds;
            while (deadline > Time.realtimeSinceStartup)
            {
                if (cancellationToken.IsCancellationRequested) return;
                await Task.Yield();
            }
        }

        public static async Task PausableSecondsDelay(float seconds, Func<bool> isPaused, CancellationToken cancellationToken = default)
        {
            float lastTime = Time.realtimeSinceStartup;
            float elapsed = 0f;
            while (elapsed < seconds)
            {
                if (cancellationToken.IsCancellationRequested) return;
                await Task.Yield();
                float currentTime = Time.realtimeSinceStartup;
                // Time spent in paused frames is dropped, while lastTime still advances, so a
                // pause is never counted later; a 2-second wait with a 1-second pause midway lasts
                // about 3 real seconds.
                if (!isPaused())
                {
                    elapsed += currentTime - lastTime;
                }
                lastTime = currentTime;
            }
        }

        /// <summary>
        /// Waits for a specific event to be fired. An optional timeout is available. If it isn't given or is 0 or less, the method will wait indefinitely.
        /// </summary>
        /// <param name="evt">the evt to wait for.</param>
        /// <param name="timeout">Optional timeout. O or less specifies no timeout.</param>
        public static async Task WaitForEvent(EventBusEvent evt, float timeout = -1, CancellationToken token = default)
        {
            var received = false;
            Action listener = () => received = true;

            EventBus.AddListener(evt, listener);
            // The deadline is computed even when there is no timeout, but the check below applies
            // it only when timeout is positive; for example, a timeout of 5 throws on the first
            // poll more than 5 seconds after subscribing.
            var deadline = Time.realtimeSinceStartup + timeout;

            while (!received)
            {
                // Cancellation is tested before the timeout, so a cancelled wait returns quietly
                // even after its deadline has passed.
                if (token.IsCancellationRequested)
                {
                    EventBus.RemoveListener(evt, listener);
                    return;
                }
                if (timeout > 0 && Time.realtimeSinceStartup > deadline)
                {
                    EventBus.RemoveListener(evt, listener);
                    throw new TimeoutException($"Event {evt.GetType()} was never received. Waited {timeout} seconds.");
                }
                await Task.Yield();
            }

            EventBus.RemoveListener(evt, listener);
        }


        public static async Task WaitForInput(InputAction inputAction, CancellationToken token = default)
        {
            var actionTriggered = false;
            Action<InputAction.CallbackContext> onPerformed = (ctx) => actionTriggered = true;

            inputAction.performed += onPerformed;

            while (!actionTriggered)
            {
                if (token.IsCancellationRequested)
                {
                    inputAction.performed -= onPerformed;
                    return;
                }
                await Task.Yield();
            }

            inputAction.performed -= onPerformed;
        }

        /// <summary>
        /// Waits for a UnityEvent to be fired.
        /// </summary>
        /// <param name="evt">The event to wait for.</param>
        /// <param name="token">Optional cancellation token.</param>
        public static async Task WaitForUnityEvent(UnityEvent evt, CancellationToken token = default)
        {
            bool triggered = false;
            UnityAction action = () => triggered = true;

            evt.AddListener(action);

            while (!triggered && !token.IsCancellationRequested)
            {
                await Task.Yield();
            }

            evt.RemoveListener(action);
        }

        /// <summary>
        /// Waits for a UnityEvent with parameters, when it's triggered returns the value that was fired with.
        /// </summary>
        public static async Task<TResult> WaitForUnityEvent<TResult>(UnityEvent<TResult> evt, CancellationToken token = default)
        {
            // If the event fires several times before the loop polls again, the last value wins;
            // if the wait is cancelled before any firing, the default of TResult is returned.
            TResult result = default;
            bool triggered = false;
            UnityAction<TResult> action = (data) =>
            {
                triggered = true;
                result = data;
            };

            evt.AddListener(action);

            while (!triggered && !token.IsCancellationRequested)
            {
                await Task.Yield();
            }

            evt.RemoveListener(action);

            return result;
        }

        public static async Task WaitForCompletion(this Tween tween, CancellationToken cancellationToken, bool killCompleteOnCancel = true)
        {
            // tween.active becomes false once the tween is killed, so a tween killed elsewhere
            // also ends this wait.
            while (tween.active && !tween.IsComplete())
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // With killCompleteOnCancel true, DOTween moves the tween to its end state
                    // before killing it; with false, it leaves the tween where it stopped.
                    tween.Kill(killCompleteOnCancel);
                    break;
                }
                await Task.Yield();
            }
        }

        public static async Task WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default)
        {
            // The predicate runs before the first yield, so a condition that already holds
            // completes the task synchronously.
            while (!predicate() && !cancellationToken.IsCancellationRequested)
            {
                await Task.Yield();
            }
        }
    }
}
