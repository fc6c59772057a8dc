/*
 * Turns a sustained left-button press into an activation. A press starts an async loop that
 * reports progress from 0 to 1 over m_holdTime seconds of real time, and reaching 1 invokes the
 * activated event. Progress goes to a UnityEvent, a serialized dispatch list and any
 * FloatBehaviours added through Register, and the latest value can be read as
 * IFloatProvider.CurrentValue. Releasing the button, leaving it or disabling the component cancels
 * the loop through a CancellationTokenSource and resets progress to 0 instantly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(NavigationTarget))]
    public class OblelinHoldButton : OblelinInteractable, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerExitHandler, IUIBuiltinEventProvider, IUIEventProvider, IFloatProvider
    {
        [SerializeField]
        private FloatBehaviour.DispatchList m_floatDispatchList;
        [SerializeField]
        private UnityEvent<float> m_valueChanged;
        [SerializeField]
        private UnityEvent m_activated;
        [SerializeField]
        private float m_holdTime = 1f;

        private float m_currentHoldValue;
        /// <summary>
        /// Filled by Register and Release; duplicates are allowed and each copy is notified, while
        /// Release removes only the first match.
        /// </summary>
        private readonly List<FloatBehaviour> m_additionalListeners = new List<FloatBehaviour>();
        /// <summary>
        /// One source per hold, replaced on each press and released when the hold ends or the
        /// component is disabled.
        /// </summary>
        private CancellationTokenSource m_tokenSource;

        public UnityEvent<float> OnValueChanged => m_valueChanged;
        public UnityEvent OnActivated => m_activated;
        float IFloatProvider.CurrentValue => m_currentHoldValue;
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.Pressed;

        /// <summary>
        /// Requests cancellation and resets progress to 0 immediately; the loop sees the request on
        /// its next iteration and releases the source.
        /// </summary>
        private void Cancel()
        {
            m_tokenSource?.Cancel();
            NotifyValueChange(0f, true);
        }

        private void ReleaseTokenSource()
        {
            m_tokenSource?.Dispose();
            m_tokenSource = null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            NotifyValueChange(0f, true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Cancel();
            ReleaseTokenSource();
        }

        protected override void Start()
        {
            base.Start();
            NotifyValueChange(0f, true);
        }

        /// <summary>
        /// HoldProcess is started without being awaited, so the press handler returns at once while
        /// the loop continues over later frames.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (Interactable == false || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ReleaseTokenSource();
            m_tokenSource = new CancellationTokenSource();
            HoldProcess(m_tokenSource.Token);
            m_dispatcher.Dispatch(UIEvent.Pressed, true);
        }

        /// <summary>
        /// Leaving the button ends the hold for any pointer, whatever button is held.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            Cancel();
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Cancel();
            m_dispatcher.Dispatch(UIEvent.Pressed, false);
        }

        /// <summary>
        /// Progress is elapsed real time divided by the hold time, e.g. a hold time of 2 and 0.5 s
        /// held give 0.25; realtimeSinceStartup ignores Time.timeScale. Cancellation is checked
        /// once before each step. If m_holdTime is 0 or less, the loop never runs and activation
        /// happens at once.
        /// </summary>
        private async Task HoldProcess(CancellationToken cancellationToken)
        {
            float start = Time.realtimeSinceStartup;
            float timeOut = start + m_holdTime;
            NotifyValueChange(0f, true);
            while (Time.realtimeSinceStartup < timeOut)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    ReleaseTokenSource();
                    return;
                }
                float nextValue = (Time.realtimeSinceStartup - start) / m_holdTime;
                NotifyValueChange(nextValue, false);
                await Task.Yield();
            }
            NotifyValueChange(1f, false);
            m_activated.Invoke();
            ReleaseTokenSource();
        }

        /// <summary>
        /// Delivery order: stored value, UnityEvent, dispatch list, then registered listeners; only
        /// the last two get the instant flag, which is true for resets and false for progress.
        /// </summary>
        private void NotifyValueChange(float nextValue, bool instant)
        {
            m_currentHoldValue = nextValue;
            m_valueChanged.Invoke(nextValue);
            m_floatDispatchList.Dispatch(nextValue, instant);
            for (int i = 0; i < m_additionalListeners.Count; i++)
            {
                m_additionalListeners[i].ChangeValue(nextValue, instant);
            }
        }

        public void Register(FloatBehaviour behaviour)
        {
            m_additionalListeners.Add(behaviour);
        }
        public void Release(FloatBehaviour behaviour)
        {
            m_additionalListeners.Remove(behaviour);
        }
    }
}
