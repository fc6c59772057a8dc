// Stand-in for UnityEngine.YieldInstruction: the base of what a coroutine can wait on; yielding a bare one waits a frame.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
