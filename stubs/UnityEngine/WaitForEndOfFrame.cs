// Stand-in for UnityEngine.WaitForEndOfFrame: resumes a coroutine at the end of the current frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
