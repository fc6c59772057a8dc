// Stand-in for NvBlastChunkDesc: one chunk of an asset description (centroid, volume, parent, flags).
using System;

[Serializable]
public struct NvBlastChunkDesc
{
    public float c0;
    public float c1;
    public float c2;
    public float volume;
    public uint parentChunkIndex;
    public uint flags;
    public uint userData;
}
