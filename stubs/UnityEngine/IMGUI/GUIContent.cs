// Stand-in for UnityEngine.GUIContent: text, image and tooltip of a GUI control.
namespace UnityEngine
{
    public class GUIContent
    {
    }
}
