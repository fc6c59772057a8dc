// Stand-in for DG.Tweening.TweenExtensions: controlling and querying a tween.
using System.Threading.Tasks;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            t?.DoComplete();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.m_Parent == null)
            {
                t.m_Playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.m_Parent == null)
            {
                t.m_Playing = false;
                t.m_PlayFired = false;
            }
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && t.active && t.m_Parent == null)
            {
                t.m_Backwards = false;
                t.m_Playing = true;
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null && t.active && t.m_Parent == null)
            {
                t.m_Backwards = true;
                t.m_Playing = true;
            }
        }

        public static void Rewind(this Tween t)
        {
            if (t != null && t.active && t.m_Parent == null)
            {
                t.m_Playing = false;
                t.m_PlayFired = false;
                t.m_DelayElapsed = 0f;
                if (t.m_Started)
                {
                    t.Goto(0f);
                }
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.m_Playing;
        }

        public static bool IsComplete(this Tween t)
        {
            // A killed tween that had completed still gives true here, while DOTween gives false
            // for any inactive tween.
            return t != null && t.m_Complete;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0f : includeLoops ? t.FullDuration : t.m_Duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0f : includeLoops ? t.m_FullPosition : t.position;
        }

        public static async Task AsyncWaitForCompletion(this Tween t)
        {
            while (t != null && t.active && !t.m_Complete)
            {
                await Task.Yield();
            }
        }
    }
}
