// Stand-in for UnityEngine.Animations.IAnimationJob: a job run on the animation stream.
namespace UnityEngine.Animations
{
    public interface IAnimationJob
    {
    }
}
