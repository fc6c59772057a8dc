// Stand-in for UnityEngine.Rendering.VertexAttributeDescriptor: a vertex attribute's layout.
namespace UnityEngine.Rendering
{
    public struct VertexAttributeDescriptor
    {
    }
}
