/*
 * Shows one Reddot widget and reports through OnDotInteracted when the user has dealt with it.
 * Setup registers the widget with a UI event dispatcher for the Hover and Click types. Hover and
 * Wait complete after a cancellable delay of ReddotDuration seconds, while Click completes as soon
 * as the target is pressed. Hiding or Release cancels a pending delay, and Release also drops
 * subscribers and unregisters from the dispatcher.
 */
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI.Reddot
{
    public class ReddotUI : UIWidget, ISetupable<ReddotUIOption>, IGenericSetupable, IUIEventListener
    {
        /// <summary>
        /// Starts as UICancellationScope.Empty so the first DotWait and DoCancel calls have an
        /// object to call.
        /// </summary>
        private IUIProcess m_process = UICancellationScope.Empty;

        [SerializeField] private ReddotUIOption m_option;

        [SerializeField] private IntegerTextTarget m_notificationCountText;
        
        private int m_targetEvent = 0;
        [SerializeField] private UIEventDispatcher m_targetEventDispatcher;
        

        public RectTransform ReddotRectTransfrom => transform as RectTransform;
        
        public event System.Action OnDotInteracted;
        
        public void Setup(ReddotUIOption data)
        {
            m_option = data;
            Regist(m_option.PositionTarget);
            if (m_option.ReddotType == ReddotInteractType.Wait)
            {
                DelayComplete();
            }
        }

        private void Regist(RectTransform target)
        {
            // Falls back to a dispatcher on the position target when the option names none.
            if (m_option.TargetEventDispatcher == null)
            {
                m_targetEventDispatcher = target.GetComponent<UIEventDispatcher>();
            }
            else
            {
                m_targetEventDispatcher = m_option.TargetEventDispatcher;
            }
            
            // Maps the interaction type to the event to listen for. 0 means no registration, which
            // covers the Wait type.
            m_targetEvent = m_option.ReddotType switch
            {
                ReddotInteractType.Hover => (int)UIEvent.Highlight,
                ReddotInteractType.Click => (int)UIEvent.Pressed,
                _ => 0
            };

            if (m_targetEvent != 0 && m_targetEventDispatcher != null)
            {
                switch (m_option.ReddotType)
                {
                    case ReddotInteractType.Hover:
                    case ReddotInteractType.Click:
                        m_targetEventDispatcher.Register(this, (UIEventMask) m_targetEvent);
                        break;
                }
            }
        }

        public void Release()
        {
            DoCancel();
            OnDotInteracted = null;
            if (m_targetEventDispatcher != null)
            {
                m_targetEventDispatcher.Release(this);
            }
            m_targetEventDispatcher = null;
            
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            DoCancel();
        }

        private void DelayComplete()
        {
            DotWait();
        }

        private async void DotWait()
        {
            // Waits for the previous process to be cancelled first, so the new wait replaces the
            // earlier one.
            await m_process.CancelWait();
            // The scope is disposed when DotWait returns, whether the delay ended or was
            // cancelled.
            using var scope = new UICancellationScope();
            m_process = scope;
            var token = m_process.Token;
            await UITaskUtils.SecondsDelay(m_option.ReddotDuration, token);
            // A delay cancelled by hiding or Release suppresses the notification.
            if (!token.IsCancellationRequested)
            {
                NotifyInteracted();
            }   
        }

        private void NotifyInteracted()
        {
            OnDotInteracted?.Invoke();
        }
        
        private void DoCancel()
        {
            m_process.Cancel();
        }

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            var uiEvent = m_option.ReddotType switch
            {
                ReddotInteractType.Hover => UIEvent.Highlight,
                ReddotInteractType.Click => UIEvent.Pressed,
                _ => UIEvent.None
            };
            
            if (uiEvent != UIEvent.None)
            {
                // Hover starts the delay when the target is highlighted, and Click notifies as
                // soon as it is pressed.
                if (evtData.State.IsActive(uiEvent))
                {
                    if (m_option.ReddotType == ReddotInteractType.Hover)
                    {
                        DelayComplete();
                    }
                    else
                    {
                        NotifyInteracted();
                    }
                }
            }
        }
    }
}
