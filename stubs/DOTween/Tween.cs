// Stand-in for DG.Tweening.Tween: a timed animation with delay, loops, ease and callbacks, advanced each frame.
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public TweenCallback onPlay;
        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal float m_Duration;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal AnimationCurve m_EaseCurve;
        internal bool m_AutoKill = true;
        internal bool m_Relative;
        internal bool m_Unscaled;
        internal object m_Target;
        internal Sequence m_Parent;

        internal bool m_Playing = true;
        internal bool m_Backwards;
        internal bool m_Started;
        internal bool m_PlayFired;
        internal bool m_Complete;
        internal float m_DelayElapsed;
        internal float m_FullPosition;

        public bool active { get; internal set; } = true;

        public float position { get; internal set; }

        internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;

        internal float EasedRatio(float time)
        {
            if (m_EaseCurve == null || m_EaseCurve.length == 0)
            {
                return EaseManager.Evaluate(m_Ease, time, m_Duration);
            }
            float t = m_Duration > 0f ? time / m_Duration : 1f;
            return m_EaseCurve.Evaluate(t * m_EaseCurve[m_EaseCurve.length - 1].time);
        }

        internal virtual void Startup()
        {
        }

        internal abstract void ApplyAt(float time);

        internal void Advance(float dt)
        {
            if (!active || !m_Playing)
            {
                return;
            }
            if (m_Backwards ? m_Started && m_FullPosition <= 0f : m_Complete)
            {
                m_Playing = false;
                return;
            }
            if (!m_Backwards && m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay)
                {
                    return;
                }
                dt = m_DelayElapsed - m_Delay;
                m_DelayElapsed = m_Delay;
            }
            if (!m_Started)
            {
                Start();
            }
            if (!m_PlayFired)
            {
                m_PlayFired = true;
                onPlay?.Invoke();
            }
            Goto(m_FullPosition + (m_Backwards ? -dt : dt));
        }

        internal void Start()
        {
            m_Started = true;
            Startup();
            onStart?.Invoke();
        }

        internal void Goto(float fullPosition)
        {
            if (!m_Started)
            {
                Start();
            }
            float end = FullDuration;
            fullPosition = fullPosition < 0f ? 0f : fullPosition > end ? end : fullPosition;
            m_FullPosition = fullPosition;
            int loop = 0;
            float time = 0f;
            if (m_Duration > 0f)
            {
                loop = (int)(fullPosition / m_Duration);
                time = fullPosition - loop * m_Duration;
                if (m_Loops > 0 && loop >= m_Loops)
                {
                    loop = m_Loops - 1;
                    time = m_Duration;
                }
            }
            position = time;
            ApplyAt(m_LoopType == LoopType.Yoyo && (loop & 1) == 1 ? m_Duration - time : time);
            onUpdate?.Invoke();
            if (fullPosition < end)
            {
                m_Complete = false;
                if (m_Backwards && fullPosition <= 0f && m_Parent == null)
                {
                    m_Playing = false;
                }
                return;
            }
            if (m_Complete)
            {
                return;
            }
            m_Complete = true;
            if (m_Parent == null)
            {
                m_Playing = false;
            }
            // Callbacks are called without a guard here, so an exception thrown in one stops the
            // update; DOTween's safe mode, which is on by default, catches and logs such errors
            // instead.
            onComplete?.Invoke();
            if (m_AutoKill && m_Parent == null)
            {
                DoKill();
            }
        }

        internal void DoComplete()
        {
            if (!active || m_Loops < 0 || m_Parent != null)
            {
                return;
            }
            m_DelayElapsed = m_Delay;
            if (!m_Complete)
            {
                Goto(FullDuration);
            }
        }

        internal virtual void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            m_Playing = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }
    }
}
