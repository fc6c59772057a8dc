// Stand-in for UnityEngine.StateMachineBehaviour: a script on an animator state.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
    }
}
