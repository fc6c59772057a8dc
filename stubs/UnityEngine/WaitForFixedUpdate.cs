// Stand-in for UnityEngine.WaitForFixedUpdate: resumes a coroutine after the next FixedUpdate step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
