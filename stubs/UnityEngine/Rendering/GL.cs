// Stand-in for UnityEngine.GL: immediate-mode drawing; nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
    }
}
