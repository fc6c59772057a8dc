// Stand-in for NvBlastFractureBuffers: the caller's buffers for chunk and bond fractures, with their counts.
using System;

public class NvBlastFractureBuffers
{
    public uint bondFractureCount;
    public uint chunkFractureCount;
    public IntPtr bondFractures;
    public IntPtr chunkFractures;
}
