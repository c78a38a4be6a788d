// Stand-in for Unity.Collections (the Unity package): NativeArray<T> over a managed array
// (copies of the struct share the same storage, as native memory would) and the job-safety
// attributes, which have no effect here.
using System;

namespace Unity.Collections
{
    public enum Allocator { Persistent = 4 }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        T[] _items;

        public NativeArray(int length, Allocator allocator) { _items = new T[length]; }

        public bool IsCreated { get { return _items != null; } }
        public int Length { get { return _items == null ? 0 : _items.Length; } }

        public T this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public void Dispose() { _items = null; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class WriteOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NativeDisableParallelForRestrictionAttribute : Attribute { }
}
