// Stand-in for UnityEngine.Screen: a display that is not there (1920x1080 at 60 Hz) that keeps the resolution set on it.
namespace UnityEngine
{
    public static class Screen
    {
        private static Resolution m_current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width => m_current.width;

        public static int height => m_current.height;

        public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };

        public static Resolution currentResolution => m_current;

        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            m_current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreenMode = fullscreenMode;
        }
    }
}
