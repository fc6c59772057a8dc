// Stand-in for NvBlastActor: the whole asset as one actor, showing its root chunks. Destruction is not
// simulated: damage fractures nothing, so the actor never splits.
using System.Collections.Generic;

public class NvBlastActor
{
    public NvBlastActor(NvBlastFamily family, NvBlastActorDesc desc)
    {
        NvBlastAssetDesc assetDesc = family.m_Asset.m_Desc;
        var roots = new List<uint>();
        for (uint i = 0; i < assetDesc.chunkCount; i++)
        {
            if (assetDesc.chunkDescs[i].parentChunkIndex >= assetDesc.chunkCount)
            {
                roots.Add(i);
            }
        }
        visibleChunkIndices = roots.ToArray();
    }

    public uint[] visibleChunkIndices { get; }

    public void GenerateFracture(NvBlastFractureBuffers buffers, NvBlastDamageProgram program, NvBlastExtProgramParams programParams)
    {
        buffers.chunkFractureCount = 0;
        buffers.bondFractureCount = 0;
    }

    public void ApplyFracture(NvBlastFractureBuffers buffers)
    {
    }
}
