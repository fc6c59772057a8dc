// Stand-in for UnityEngine.Screen: the size of a display that is not there (a fixed 1920x1080).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }
}
