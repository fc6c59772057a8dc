// Stand-in for UnityEngine.Light: a light's settings; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
    }
}
