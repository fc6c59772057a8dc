// Stand-in for UnityEngine.Graphics: draw calls; nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
    }
}
