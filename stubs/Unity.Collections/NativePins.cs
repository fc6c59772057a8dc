// Part of the Unity.Collections stand-in: pins a container's managed storage while a pointer into it is out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    internal static class NativePins
    {
        private static readonly Dictionary<Array, GCHandle> s_Handles = new Dictionary<Array, GCHandle>();

        public static unsafe void* Pin(Array array)
        {
            lock (s_Handles)
            {
                if (!s_Handles.TryGetValue(array, out GCHandle handle))
                {
                    handle = GCHandle.Alloc(array, GCHandleType.Pinned);
                    s_Handles.Add(array, handle);
                }
                return (void*)handle.AddrOfPinnedObject();
            }
        }

        public static void Unpin(Array array)
        {
            if (array == null)
            {
                return;
            }
            lock (s_Handles)
            {
                if (s_Handles.TryGetValue(array, out GCHandle handle))
                {
                    handle.Free();
                    s_Handles.Remove(array);
                }
            }
        }
    }
}
