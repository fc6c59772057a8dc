// Stand-in for Unity.Profiling.ProfilerMarker: a named profiling scope; nothing is recorded.
using System;

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        public ProfilerMarker(string name)
        {
        }

        public AutoScope Auto()
        {
            return default;
        }

        public struct AutoScope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
