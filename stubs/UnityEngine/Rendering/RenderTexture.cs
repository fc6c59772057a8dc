// Stand-in for UnityEngine.RenderTexture: a render target; nothing is rendered into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
