// Stand-in for UnityEngine.GUIContent: text, image and tooltip of a GUI control.
namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none { get; } = new GUIContent();
    }
}
