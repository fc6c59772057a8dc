// Stand-in for Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility: pointers into a NativeArray's storage.
namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class NativeArrayUnsafeUtility
    {
        public static void* GetUnsafePtr<T>(NativeArray<T> array) where T : struct
        {
            return NativePins.Pin(array.m_Buffer);
        }

        public static void* GetUnsafeReadOnlyPtr<T>(NativeArray<T> array) where T : struct
        {
            return NativePins.Pin(array.m_Buffer);
        }
    }
}
