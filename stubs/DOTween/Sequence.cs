// Stand-in for DG.Tweening.Sequence: tweens and callbacks laid out on one timeline and played together.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_LastInsertTime;
        private float m_Time;
        private bool m_ZeroFired;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
            TweenManager.Add(this);
        }

        /// <summary>
        /// This stub accepts additions after the sequence has started playing. DOTween locks a
        /// sequence once it starts and ignores later additions.
        /// </summary>
        internal void Insert(float time, Tween tween)
        {
            if (tween == null || !tween.active || tween.m_Parent != null)
            {
                return;
            }
            TweenManager.Remove(tween);
            tween.m_Parent = this;
            m_Items.Add(new Item { Time = time, Tween = tween });
            m_LastInsertTime = time;
            float end = time + tween.m_Delay + tween.FullDuration;
            if (end > m_Duration)
            {
                m_Duration = end;
            }
        }

        internal void InsertCallback(float time, TweenCallback callback)
        {
            m_Items.Add(new Item { Time = time, Callback = callback });
            if (time > m_Duration)
            {
                m_Duration = time;
            }
        }

        internal float LastInsertTime => m_LastInsertTime;

        internal override void ApplyAt(float time)
        {
            float t = m_Ease == Ease.Linear && m_EaseCurve == null ? time : EasedRatio(time) * m_Duration;
            float previous = m_Time;
            m_Time = t;
            bool forward = t >= previous;
            for (int n = 0; n < m_Items.Count; n++)
            {
                Item item = m_Items[forward ? n : m_Items.Count - 1 - n];
                if (item.Callback != null)
                {
                    bool fire = forward
                        ? item.Time <= t && (item.Time > previous || item.Time == 0f && previous == 0f && !m_ZeroFired)
                        : item.Time >= t && item.Time < previous;
                    if (fire)
                    {
                        item.Callback();
                    }
                    continue;
                }
                Tween tween = item.Tween;
                if (!tween.active)
                {
                    continue;
                }
                float local = t - item.Time - tween.m_Delay;
                if (local < 0f)
                {
                    if (tween.m_Started && tween.m_FullPosition > 0f)
                    {
                        tween.Goto(0f);
                    }
                    continue;
                }
                float end = tween.FullDuration;
                if (local > end)
                {
                    local = end;
                }
                if (!tween.m_Complete || local < end)
                {
                    tween.Goto(local);
                }
            }
            m_ZeroFired = t == 0f && forward;
        }

        internal override void DoKill()
        {
            if (!active)
            {
                return;
            }
            base.DoKill();
            foreach (Item item in m_Items)
            {
                item.Tween?.DoKill();
            }
        }
    }
}
