// Stand-in for UnityEngine.Animations.AnimationClipPlayable: a playable playing a clip.
namespace UnityEngine.Animations
{
    public struct AnimationClipPlayable
    {
    }
}
