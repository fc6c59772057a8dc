// Stand-in for the memory behind a Unity.Entities.DynamicBuffer: one growable element array per entity.
using System;

namespace Unity.Entities
{
    internal abstract class BufferStorage
    {
        public abstract BufferStorage Clone();

        public abstract void CopyFrom(BufferStorage other);
    }

    internal sealed class BufferStorage<T> : BufferStorage where T : struct
    {
        public T[] Items = new T[8];
        public int Length;

        public void EnsureCapacity(int capacity)
        {
            if (Items.Length < capacity)
            {
                Array.Resize(ref Items, Math.Max(capacity, Items.Length * 2));
            }
        }

        public override BufferStorage Clone()
        {
            var copy = new BufferStorage<T>();
            copy.CopyFrom(this);
            return copy;
        }

        public override void CopyFrom(BufferStorage other)
        {
            var source = (BufferStorage<T>)other;
            Items = (T[])source.Items.Clone();
            Length = source.Length;
        }
    }
}
