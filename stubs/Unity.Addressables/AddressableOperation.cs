// Part of the Addressables stand-in: the shared state behind operation handles (result, status, completion callbacks, references).
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class AddressableOperation
    {
        private readonly List<KeyValuePair<Delegate, Action<AddressableOperation>>> m_Completed = new List<KeyValuePair<Delegate, Action<AddressableOperation>>>();

        public object Result;
        public AsyncOperationStatus Status;
        public Exception OperationException;
        public int ReferenceCount = 1;
        public Action OnRelease;

        public bool IsReleased => ReferenceCount <= 0;

        public void Succeed(object result)
        {
            Result = result;
            Status = AsyncOperationStatus.Succeeded;
            Complete();
        }

        public void Fail(Exception exception)
        {
            OperationException = exception;
            Status = AsyncOperationStatus.Failed;
            Complete();
        }

        public void AddCompleted(Delegate key, Action<AddressableOperation> callback)
        {
            if (Status != AsyncOperationStatus.None)
            {
                callback(this);
                return;
            }
            m_Completed.Add(new KeyValuePair<Delegate, Action<AddressableOperation>>(key, callback));
        }

        public void RemoveCompleted(Delegate key)
        {
            m_Completed.RemoveAll(entry => entry.Key == key);
        }

        public void Release()
        {
            if (--ReferenceCount == 0)
            {
                OnRelease?.Invoke();
            }
        }

        private void Complete()
        {
            if (Status == AsyncOperationStatus.Failed)
            {
                Debug.LogException(OperationException);
            }
            foreach (KeyValuePair<Delegate, Action<AddressableOperation>> entry in m_Completed.ToArray())
            {
                entry.Value(this);
            }
            m_Completed.Clear();
        }
    }
}
