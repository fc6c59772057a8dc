// Stand-in for UnityEngine.Renderer: a drawn part; it keeps its materials and flags, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }
}
