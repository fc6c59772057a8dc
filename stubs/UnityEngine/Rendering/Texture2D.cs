// Stand-in for UnityEngine.Texture2D: a 2D image; nothing is drawn here.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
    }
}
