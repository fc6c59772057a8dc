// Stand-in for UnityEngine.GUI: immediate-mode GUI; nothing is drawn and no control is clicked.
namespace UnityEngine
{
    public class GUI
    {
    }
}
