// Stand-in for UnityEngine.AsyncOperation: an engine operation a coroutine can wait on; stand-ins complete it.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        internal AsyncOperation(bool done)
        {
            isDone = done;
        }

        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            if (!isDone)
            {
                isDone = true;
                m_Completed?.Invoke(this);
                m_Completed = null;
            }
        }
    }
}
