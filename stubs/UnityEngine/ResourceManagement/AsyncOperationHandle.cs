// Stand-in for the Addressables ResourceManager's AsyncOperationHandle<T>
// (UnityEngine.ResourceManagement.AsyncOperations), as Unity Localization returns it:
// the stand-in's operations are complete when handed out.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly TObject result;

        internal AsyncOperationHandle(TObject result)
        {
            this.result = result;
        }

        public bool IsDone => true;

        public TObject Result => result;

        public TObject WaitForCompletion() => result;

        /// <summary>The operation is already done, so a handler added here runs at once.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value?.Invoke(this); }
            remove { }
        }
    }
}
