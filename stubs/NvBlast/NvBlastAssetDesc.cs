// Stand-in for NvBlastAssetDesc: an asset description, its chunks and bonds with their counts.
using System;

[Serializable]
public class NvBlastAssetDesc
{
    public uint chunkCount;
    public NvBlastChunkDesc[] chunkDescs;
    public uint bondCount;
    public NvBlastBondDesc[] bondDescs;
}
