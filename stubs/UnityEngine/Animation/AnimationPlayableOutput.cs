// Stand-in for UnityEngine.Animations.AnimationPlayableOutput: an animation output of a playable graph.
namespace UnityEngine.Animations
{
    public struct AnimationPlayableOutput
    {
    }
}
