// Stand-in for UnityEngine.Camera: a view with plain projections; nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
    }
}
