// Stand-in for UnityEngine.TextMesh: 3D text; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
    }
}
