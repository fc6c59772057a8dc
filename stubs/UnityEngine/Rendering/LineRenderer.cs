// Stand-in for UnityEngine.LineRenderer: draws a line through points it keeps; nothing is drawn here.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
    }
}
