// Stand-in for UnityEngine.Animations.AnimatorControllerPlayable: a playable running an animator controller.
namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable
    {
    }
}
