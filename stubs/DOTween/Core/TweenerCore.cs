// Stand-in for DG.Tweening.Core.TweenerCore: a tweener of one value type, set through a setter each frame.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 endValue;

        private readonly Func<T2> m_Getter;
        private readonly Action<T2> m_Setter;
        private readonly Func<T2, T2, float, T2> m_Lerp;
        private readonly Func<T2, T2, T2> m_Add;
        private T2 m_StartValue;
        private bool m_HasStart;

        internal TweenerCore(Func<T2> getter, Action<T2> setter, T2 end, float duration, Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add)
        {
            m_Getter = getter;
            m_Setter = setter;
            endValue = end;
            m_Duration = duration;
            m_Lerp = lerp;
            m_Add = add;
            TweenManager.Add(this);
        }

        /// <summary>
        /// Only stores the new start value, and a new duration if it is positive, for the frames
        /// that follow; DOTween's ChangeStartValue also rewinds the tween to its start, which this
        /// stub does not.
        /// </summary>
        public TweenerCore<T1, T2, TPlugOptions> ChangeStartValue(T2 newStartValue, float newDuration = -1f)
        {
            m_StartValue = newStartValue;
            m_HasStart = true;
            if (newDuration > 0f)
            {
                m_Duration = newDuration;
            }
            return this;
        }

        internal override void Startup()
        {
            if (!m_HasStart)
            {
                m_StartValue = m_Getter();
                m_HasStart = true;
            }
            if (m_Relative && m_Add != null)
            {
                endValue = m_Add(m_StartValue, endValue);
                m_Relative = false;
            }
        }

        internal override void ApplyAt(float time)
        {
            m_Setter(m_Lerp(m_StartValue, endValue, EasedRatio(time)));
        }
    }
}
