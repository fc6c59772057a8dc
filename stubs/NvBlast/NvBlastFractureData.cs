// Stand-ins for NvBlastChunkFractureData and NvBlastBondFractureData: one entry of a fracture buffer.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NvBlastChunkFractureData
{
    public uint userdata;
    public uint chunkIndex;
    public float health;
}

[StructLayout(LayoutKind.Sequential)]
public struct NvBlastBondFractureData
{
    public uint userdata;
    public uint nodeIndex0;
    public uint nodeIndex1;
    public float health;
}
