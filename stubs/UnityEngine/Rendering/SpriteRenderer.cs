// Stand-in for UnityEngine.SpriteRenderer: keeps its sprite; nothing is drawn.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
