// Stand-in for UnityEngine.AnimationEvent: an event fired by an animation clip.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
    }
}
