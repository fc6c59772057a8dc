// Stand-in for NvBlastActor: the whole asset as one actor, showing its root chunks. Destruction is not
// simulated: damage fractures nothing, so the actor never splits and no split actor is handed out.
using System;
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

    public NvBlastActor(NvBlastFamily family, IntPtr actor)
    {
        visibleChunkIndices = Array.Empty<uint>();
    }

    public uint[] visibleChunkIndices { get; }

    public uint Split(NvBlastActorSplitEvent result, uint newActorsMaxCount)
    {
        return 0;
    }

    public void GenerateFracture(NvBlastFractureBuffers buffers, NvBlastDamageProgram program, NvBlastExtProgramParams programParams)
    {
        buffers.chunkFractureCount = 0;
        buffers.bondFractureCount = 0;
    }

    public void ApplyFracture(NvBlastFractureBuffers buffers)
    {
    }
}
