// Stand-in for UnityEngine.TextMesh: 3D text; the text is kept, nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
}
