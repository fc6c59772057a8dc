// Stand-in for UnityEngine.Sprite: a 2D image region; nothing is drawn here.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
