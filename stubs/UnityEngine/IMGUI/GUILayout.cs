// Stand-in for UnityEngine.GUILayout: immediate-mode layout GUI; nothing is drawn and no control is clicked.
namespace UnityEngine
{
    public class GUILayout
    {
    }
}
