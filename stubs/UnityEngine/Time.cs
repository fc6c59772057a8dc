// Stand-in for UnityEngine.Time: frame and fixed-step time, advanced by the stand-in player loop.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_UnscaledTime;
        private static float s_UnscaledDeltaTime;
        private static float s_FixedTime;
        private static bool s_InFixedStep;

        public static float time => s_InFixedStep ? s_FixedTime : s_Time;

        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;

        public static float unscaledTime => s_UnscaledTime;

        public static float unscaledDeltaTime => s_UnscaledDeltaTime;

        // The player's real time is its frames' time, as in Unity where a frame lasts its delta: waits on
        // real time take the same frames however long the host takes to run them.
        public static float realtimeSinceStartup => s_UnscaledTime;

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            s_DeltaTime = Math.Min(unscaledDelta, maximumDeltaTime) * timeScale;
            s_Time += s_DeltaTime;
        }

        internal static bool NextFixedStep()
        {
            s_InFixedStep = fixedDeltaTime > 0f && s_FixedTime + fixedDeltaTime <= s_Time;
            if (s_InFixedStep)
            {
                s_FixedTime += fixedDeltaTime;
            }
            return s_InFixedStep;
        }
    }
}
