/*
 * Draws a value against its maximum as text and as fill views, reading either a limiter or a
 * supplied function each frame. The last Setup call chooses the source and Release clears it,
 * after which updates stop and the views keep their last values. State flags tell the dispatcher
 * when the gauge is full, when it has just become full and when it is shielded.
 */
using System;
using Oblelin.Engine.UI;
using Game.General.Scripts.Player.Base;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class GaugeUI : UIWidget, IUICustomEventProvider
    {
        public struct GaugeInfo
        {
            public float MaxValue;
            public float CurrentValue;

            /// <summary>
            /// Ratio is 0 when the maximum is zero or negative, so no division by zero happens; 30
            /// of 40 gives 0.75.
            /// </summary>
            public float Ratio => MaxValue > 0 ? CurrentValue / MaxValue : 0;

            public GaugeInfo(float current, float max)
            {
                MaxValue = max;
                CurrentValue = current;
            }
        }

        private enum State
        {
            IsFull = 1 << 30,
            FullTrigger = 1 << 31,
            IsShielded = 1 << 29
        }

        private BaseLimiterLogic m_target = null;
        private Func<GaugeInfo> m_targetFunc = null;
        
        [SerializeField] private TMP_Text m_currentValueText;
        [SerializeField] private TMP_Text m_maxValue;
        [SerializeField] private FloatBehaviour[] m_views;

        public Type AdditionalEvents => typeof(State);

        public void Setup(BaseLimiterLogic limiter)
        {
            m_target = limiter;
            m_targetFunc = null;

            // While inactive, the refresh waits for OnEnable, which draws the gauge instantly.
            if (isActiveAndEnabled)
            {
                UpdateState(true);
            }
        }

        public void Setup(Func<GaugeInfo> getValue)
        {
            m_target = null;
            m_targetFunc = getValue;
            
            if (isActiveAndEnabled)
            {
                UpdateState(true);
            }
        }

        private void OnEnable()
        {
            UpdateState(true);
        }

        public void Release()
        {
            m_target = null;
            m_targetFunc = null;
        }

        private void Update()
        {
            UpdateState(false);
        }

        private bool TryGetGaugeInfo(out GaugeInfo info)
        {
            // The limiter is read first, though each Setup clears the other source so only one is
            // set.
            if (m_target != null)
            {
                info = new GaugeInfo(m_target.Value, m_target.MaxValue);
                return true;
            }
            
            if (m_targetFunc != null)
            {
                info = m_targetFunc();
                return true;
            }

            info = default;
            return false;
        }

        private void UpdateState(bool instant)
        {
            if (TryGetGaugeInfo(out var info))
            {
                // Values are truncated for display, so 7.9 shows as 7.
                m_currentValueText?.SetText(((int)info.CurrentValue).ToString());
                m_maxValue?.SetText(((int)info.MaxValue).ToString());

                var ratio = info.Ratio;

                // Fires FullTrigger once, as the gauge reaches full, by checking IsFull before it
                // is updated below. Instant refreshes set the state without firing it.
                if (!instant && !m_dispatcher.State.IsActive((UIEvent)State.IsFull) && ratio >= 1f)
                {
                    m_dispatcher.Trigger((UIEventMask)State.FullTrigger);
                }
                
                m_dispatcher.Dispatch((UIEventMask)State.IsFull, ratio >= 1f, instant);
                foreach (var view in m_views)
                {
                    view.ChangeValue(ratio, instant, AnimationFactory.None);
                }
            }
        }

        public void SetShielded(bool shielded, bool instant)
        {
            m_dispatcher.Dispatch((UIEventMask)State.IsShielded, shielded, instant);
        }
    }
}
