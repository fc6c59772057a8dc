// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle and AsyncOperationHandle<TObject>: a handle to a load.
using System;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        internal readonly AddressableOperation m_Op;

        internal AsyncOperationHandle(AddressableOperation op)
        {
            m_Op = op;
        }

        private AddressableOperation Op => IsValid() ? m_Op : throw new InvalidOperationException("Attempting to use an invalid operation handle");

        public bool IsDone => !IsValid() || m_Op.Status != AsyncOperationStatus.None;

        public AsyncOperationStatus Status => Op.Status;

        public Exception OperationException => Op.OperationException;

        public TObject Result => Op.Result is TObject result ? result : default;

        public Task<TObject> Task
        {
            get
            {
                AddressableOperation op = Op;
                var source = new TaskCompletionSource<TObject>();
                Action<AddressableOperation> complete = o => source.TrySetResult(o.Result is TObject result ? result : default);
                op.AddCompleted(complete, complete);
                return source.Task;
            }
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                Action<AsyncOperationHandle<TObject>> callback = value;
                Op.AddCompleted(value, o => callback(new AsyncOperationHandle<TObject>(o)));
            }
            remove
            {
                Op.RemoveCompleted(value);
            }
        }

        public bool IsValid()
        {
            return m_Op != null && !m_Op.IsReleased;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(handle.m_Op);
        }
    }

    public struct AsyncOperationHandle
    {
        internal readonly AddressableOperation m_Op;

        internal AsyncOperationHandle(AddressableOperation op)
        {
            m_Op = op;
        }

        public bool IsDone => !IsValid() || m_Op.Status != AsyncOperationStatus.None;

        public bool IsValid()
        {
            return m_Op != null && !m_Op.IsReleased;
        }
    }
}
