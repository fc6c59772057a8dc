// Stand-in for UnityEngine.Terrain: a terrain's settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
    }
}
