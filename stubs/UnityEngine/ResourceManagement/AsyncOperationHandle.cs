// Stand-in for the Addressables resource manager (UnityEngine.ResourceManagement): operation handles, which finish at once.
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public sealed class AsyncOperationHandle<T> : IEnumerator
    {
        public AsyncOperationHandle(AsyncOperationStatus status, T result)
        {
            Status = status;
            Result = result;
        }

        public AsyncOperationStatus Status { get; }
        public T Result { get; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public System.Threading.Tasks.Task<T> Task => System.Threading.Tasks.Task.FromResult(Result);

        public event Action<AsyncOperationHandle<T>> Completed
        {
            add { value(this); }
            remove { }
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    internal static class NamespaceAnchor { }
}
