// Stand-in for UnityEngine.Animations.AnimationStream: the animated values an animation job reads and writes.
namespace UnityEngine.Animations
{
    public struct AnimationStream
    {
    }
}
