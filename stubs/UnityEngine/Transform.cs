// Stand-in for UnityEngine.Transform: position, rotation, scale and the hierarchy.
namespace UnityEngine
{
    public class Transform : Component
    {
    }
}
