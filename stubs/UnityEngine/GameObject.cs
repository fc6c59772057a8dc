// Stand-in for UnityEngine.GameObject: an object in the scene holding components.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
    }
}
