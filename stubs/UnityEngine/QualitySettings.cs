// Stand-in for UnityEngine.QualitySettings: keeps the v-sync count set on it; nothing is presented here.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
