// Stand-in for Unity.Collections.LowLevel.Unsafe.NativeListUnsafeUtility: a pointer into a NativeList's storage.
namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class NativeListUnsafeUtility
    {
        public static void* GetUnsafePtr<T>(NativeList<T> list) where T : struct
        {
            return NativePins.Pin(list.m_Data.Items);
        }
    }
}
