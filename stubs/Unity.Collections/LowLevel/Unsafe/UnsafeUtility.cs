// Stand-in for Unity.Collections.LowLevel.Unsafe.UnsafeUtility: raw memory access through pointers.
using System;
using SysUnsafe = System.Runtime.CompilerServices.Unsafe;

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class UnsafeUtility
    {
        public static ref T AsRef<T>(void* ptr) where T : struct
        {
            return ref SysUnsafe.AsRef<T>(ptr);
        }

        public static void* AddressOf<T>(ref T output) where T : struct
        {
            return SysUnsafe.AsPointer(ref output);
        }

        public static ref T ArrayElementAsRef<T>(void* ptr, int index) where T : struct
        {
            return ref SysUnsafe.AsRef<T>((byte*)ptr + (long)index * SysUnsafe.SizeOf<T>());
        }

        public static void MemCpy(void* destination, void* source, long size)
        {
            Buffer.MemoryCopy(source, destination, size, size);
        }
    }
}
