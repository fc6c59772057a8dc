// Stand-in for UnityEngine.Animator: keeps its parameters and state; nothing is animated.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
