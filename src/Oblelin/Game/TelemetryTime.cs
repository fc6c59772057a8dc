/*
 * Gives seconds elapsed since the load-time Setup call as a UTC wall-clock difference, read by the
 * play-time counter.
 */
using System;
using UnityEngine;

namespace Oblelin.Game
{
    public static class TelemetryTime
    {
        private static DateTime m_applicationStartTime;
        public static double RealtimeSinceStartupAsDouble => (DateTime.UtcNow - m_applicationStartTime).TotalSeconds;

        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            m_applicationStartTime = DateTime.UtcNow;
        }
    }
}
