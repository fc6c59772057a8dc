// Stand-in for UnityEngine.SkinnedMeshRenderer: draws a skinned mesh; nothing is drawn here.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
