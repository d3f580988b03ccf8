// Stand-in for the Addressables resource manager (UnityEngine.ResourceManagement): operation handles, finished at once or when their download ends.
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

    /// <summary>
    /// A class here, so copies share one state and an unset handle is null, while the Addressables
    /// handle is a struct.
    /// </summary>
    public sealed class AsyncOperationHandle<T> : IEnumerator
    {
        readonly System.Threading.Tasks.TaskCompletionSource<T> done = new System.Threading.Tasks.TaskCompletionSource<T>();
        Action<AsyncOperationHandle<T>> completed;

        public AsyncOperationHandle(AsyncOperationStatus status, T result) => Complete(status, result);

        // Pending until Complete.
        internal AsyncOperationHandle() { }

        public AsyncOperationStatus Status { get; private set; }
        public T Result { get; private set; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public System.Threading.Tasks.Task<T> Task => done.Task;

        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                if (IsDone)
                {
                    value(this);
                }
                else
                {
                    completed += value;
                }
            }
            remove => completed -= value;
        }

        internal void Complete(AsyncOperationStatus status, T result)
        {
            Status = status;
            Result = result;
            done.TrySetResult(result);
            completed?.Invoke(this);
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
