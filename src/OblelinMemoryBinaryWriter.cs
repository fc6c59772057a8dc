/*
 * Serves as an append-only byte sink for Unity's entity serialization, writing into a NativeList
 * that is allocated with TempJob. The caller reads the result through Data and Length, or through
 * GetContentAsNativeArray, and must call Dispose to free the list.
 */
using System;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities.Serialization;

public unsafe class OblelinMemoryBinaryWriter : BinaryWriter, IDisposable
{
    /// <summary>
    /// This pointer becomes invalid if a later WriteBytes reallocates the list.
    /// </summary>
    public byte* Data => (byte*)NativeListUnsafeUtility.GetUnsafePtr(content);
    public int Length => content.Length;

    NativeList<byte> content = new NativeList<byte>(Allocator.TempJob);

    public void Dispose()
    {
        content.Dispose();
    }

    internal NativeArray<byte> GetContentAsNativeArray()
    {
        // The returned array is a view over the list, not a copy, so it is only valid until the
        // writer is disposed.
        return content.AsArray();
    }

    public void WriteBytes(void* data, int bytes)
    {
        var origLength = content.Length;
        // The list grows by the number of bytes to write, and the data is copied in at the old
        // end. For example, a list of 10 bytes given a 4-byte write grows to 14 bytes, and the
        // data is copied to offsets 10 through 13.
        content.ResizeUninitialized(origLength + bytes);
        UnsafeUtility.MemCpy((byte*)NativeListUnsafeUtility.GetUnsafePtr(content) + origLength, data, bytes);
    }
}
