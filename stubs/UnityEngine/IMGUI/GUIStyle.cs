// Stand-in for UnityEngine.GUIStyle: a GUI style's settings.
namespace UnityEngine
{
    public class GUIStyle
    {
    }
}
