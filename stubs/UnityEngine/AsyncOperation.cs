// Stand-in for UnityEngine.AsyncOperation: an engine operation a coroutine can wait on; the stand-ins' operations finish at once, but a
// scene's unload at the frame's end.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation(bool done)
        {
            isDone = done;
        }

        public bool isDone { get; private set; }

        internal event Action<AsyncOperation> Completed;

        internal void Complete()
        {
            isDone = true;
            Completed?.Invoke(this);
        }
    }
}
