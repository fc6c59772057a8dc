// Stand-in for NvBlastExtUtilsWrapper: reorders an asset description's chunks so every parent comes before
// its children (stable by depth), remapping parents and bonds; map[old] = new. True when nothing moved.
using System.Linq;

public static class NvBlastExtUtilsWrapper
{
    public static bool ReorderAssetDescChunks(NvBlastAssetDesc desc, uint[] chunkReorderMap)
    {
        NvBlastChunkDesc[] chunks = desc.chunkDescs;
        int count = (int)desc.chunkCount;
        int Depth(int i) => chunks[i].parentChunkIndex < count ? Depth((int)chunks[i].parentChunkIndex) + 1 : 0;
        int[] order = Enumerable.Range(0, count).OrderBy(Depth).ToArray();
        bool unchanged = true;
        for (int i = 0; i < count; i++)
        {
            chunkReorderMap[order[i]] = (uint)i;
            unchanged &= order[i] == i;
        }
        if (unchanged)
        {
            return true;
        }
        var reordered = new NvBlastChunkDesc[count];
        for (int i = 0; i < count; i++)
        {
            reordered[i] = chunks[order[i]];
            if (reordered[i].parentChunkIndex < count)
            {
                reordered[i].parentChunkIndex = chunkReorderMap[reordered[i].parentChunkIndex];
            }
        }
        desc.chunkDescs = reordered;
        for (int i = 0; i < desc.bondCount; i++)
        {
            desc.bondDescs[i].chunk0 = chunkReorderMap[desc.bondDescs[i].chunk0];
            desc.bondDescs[i].chunk1 = chunkReorderMap[desc.bondDescs[i].chunk1];
        }
        return false;
    }
}
