// Stand-in for UnityEngine.Gizmos: editor gizmo drawing; nothing is drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
    }
}
