// Stand-in for NvBlastAsset: an asset made from a description; keeps its chunks and counts its leaf chunks.
public class NvBlastAsset
{
    internal readonly NvBlastAssetDesc m_Desc;
    private readonly bool[] m_HasChild;

    public NvBlastAsset(NvBlastAssetDesc desc)
    {
        m_Desc = desc;
        var hasChild = m_HasChild = new bool[desc.chunkCount];
        for (int i = 0; i < desc.chunkCount; i++)
        {
            uint parent = desc.chunkDescs[i].parentChunkIndex;
            if (parent < desc.chunkCount)
            {
                hasChild[parent] = true;
            }
        }
        foreach (bool child in hasChild)
        {
            if (!child)
            {
                leafChunkCount++;
            }
        }
    }

    public uint leafChunkCount { get; }

    internal bool IsLeaf(uint chunk) => !m_HasChild[chunk];
}
