// Stand-in for UnityEngine.UISystemProfilerApi: UI profiler markers, ignored here.
namespace UnityEngine
{
    public static class UISystemProfilerApi
    {
        public static void AddMarker(string name, Object obj)
        {
        }
    }
}
