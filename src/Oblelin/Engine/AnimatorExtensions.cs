using UnityEngine;

namespace Oblelin.Engine
{
    /// <summary>
    /// Returns the length, in seconds, of the first clip in the animator's runtime controller.
    /// </summary>
    public static class AnimatorExtensions
    {
        public static float GetFirstClipDuration(this Animator animator)
        {
            return animator.runtimeAnimatorController.animationClips[0].length;
        }
    }
}
