// Stand-in for DOTween's tween manager: the running tweens, advanced once a frame from the player loop's Update phase.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.LowLevel;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static readonly List<Tween> s_Frame = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (s_Tweens.Count == 0)
            {
                EnsureInPlayerLoop();
            }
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

        private static void EnsureInPlayerLoop()
        {
            PlayerLoopSystem loop = PlayerLoop.GetCurrentPlayerLoop();
            for (int i = 0; i < loop.subSystemList.Length; i++)
            {
                PlayerLoopSystem phase = loop.subSystemList[i];
                if (phase.type != typeof(UnityEngine.PlayerLoop.Update))
                {
                    continue;
                }
                var systems = new List<PlayerLoopSystem>(phase.subSystemList ?? new PlayerLoopSystem[0]);
                if (systems.Exists(s => s.type == typeof(TweenManager)))
                {
                    return;
                }
                // Tweens advance in a player-loop system added at the end of the Update phase, so
                // they run after every script's Update; DOTween advances them from the Update of
                // its own component instead.
                systems.Add(new PlayerLoopSystem { type = typeof(TweenManager), updateDelegate = () => Update(Time.deltaTime, Time.unscaledDeltaTime) });
                phase.subSystemList = systems.ToArray();
                loop.subSystemList[i] = phase;
                PlayerLoop.SetPlayerLoop(loop);
                return;
            }
        }
    }
}
