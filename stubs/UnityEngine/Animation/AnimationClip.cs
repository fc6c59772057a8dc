// Stand-in for UnityEngine.AnimationClip: an animation's length and events.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
    }
}
