// Stand-in for UnityEngine.Texture: an image; nothing is drawn here.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
