// Stand-in for UnityEngine.GUI: immediate-mode GUI state and controls; the state is kept, nothing is drawn and fields return their text unchanged.
namespace UnityEngine
{
    public class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Color contentColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static bool enabled { get; set; } = true;
        public static GUISkin skin { get; } = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text) => text;
    }
}
