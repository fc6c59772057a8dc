// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset and its clips.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; } = new AnimationClip[0];
    }
}
