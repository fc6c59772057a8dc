// Stand-in for UnityEngine.SpriteRenderer: draws a sprite; nothing is drawn here.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
    }
}
