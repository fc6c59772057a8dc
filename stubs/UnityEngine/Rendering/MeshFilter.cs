// Stand-in for UnityEngine.MeshFilter: holds the mesh of a renderer.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
    }
}
