// Stand-in for UnityEngine.AsyncOperation: an engine operation a coroutine can wait on; the stand-ins' operations finish at once.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation(bool done)
        {
            isDone = done;
        }

        public bool isDone { get; private set; }
    }
}
