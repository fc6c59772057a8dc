// Stand-in for UnityEngine.Animations.TransformStreamHandle: a bound transform in an animation stream.
namespace UnityEngine.Animations
{
    public struct TransformStreamHandle
    {
    }
}
