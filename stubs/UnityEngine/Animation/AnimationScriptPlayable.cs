// Stand-in for UnityEngine.Animations.AnimationScriptPlayable: a playable running an animation job.
namespace UnityEngine.Animations
{
    public struct AnimationScriptPlayable
    {
    }
}
