// Stand-in for UnityEngine.MeshRenderer: draws a mesh; nothing is drawn here.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
