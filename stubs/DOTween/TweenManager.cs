// Stand-in for DOTween's tween manager: the running tweens, advanced once a frame.
using System.Collections.Generic;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static readonly List<Tween> s_Frame = new List<Tween>();

        internal static void Add(Tween tween)
        {
            s_Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            s_Tweens.Remove(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            s_Frame.Clear();
            s_Frame.AddRange(s_Tweens);
            foreach (Tween tween in s_Frame)
            {
                if (tween.active && tween.m_Parent == null)
                {
                    tween.Advance(tween.m_Unscaled ? unscaledDeltaTime : deltaTime);
                }
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Target == target && tween.active)
                {
                    if (complete)
                    {
                        tween.DoComplete();
                    }
                    tween.DoKill();
                    killed++;
                }
            }
            return killed;
        }
    }
}
