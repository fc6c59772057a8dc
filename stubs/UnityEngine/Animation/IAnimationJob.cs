// Stand-in for UnityEngine.Animations.IAnimationJob: a job run on the animation stream (graphs are not evaluated here, so it is not run).
namespace UnityEngine.Animations
{
    public interface IAnimationJob
    {
        void ProcessAnimation(AnimationStream stream);
        void ProcessRootMotion(AnimationStream stream);
    }
}
