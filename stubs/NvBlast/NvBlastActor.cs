// Stand-in for NvBlastActor: a piece of an asset, owning some of its leaf chunks. The whole asset shows its root
// chunks; a radial damage lowers the health of the bonds between the actor's chunks by its falloff (full within
// the inner radius, none past the outer), a bond at no health is broken, and a split hands out one actor for each
// group of chunks still bonded together, which shows its chunks.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class NvBlastActor
{
    private static readonly int BOND_FRACTURE_SIZE = Marshal.SizeOf(typeof(NvBlastBondFractureData));
    private readonly NvBlastFamily m_Family;
    private readonly uint[] m_Chunks;

    /// <summary>
    /// Only bond health is set here; the lower support chunk health in the description is ignored,
    /// though Blast uses it for chunk health.
    /// </summary>
    public NvBlastActor(NvBlastFamily family, NvBlastActorDesc desc)
    {
        m_Family = family;
        NvBlastAssetDesc assetDesc = family.m_Asset.m_Desc;
        family.m_BondHealths = new float[assetDesc.bondCount];
        for (int i = 0; i < family.m_BondHealths.Length; i++)
        {
            family.m_BondHealths[i] = desc.uniformInitialBondHealth;
        }
        var roots = new List<uint>();
        var leaves = new List<uint>();
        for (uint i = 0; i < assetDesc.chunkCount; i++)
        {
            if (assetDesc.chunkDescs[i].parentChunkIndex >= assetDesc.chunkCount)
            {
                roots.Add(i);
            }
            if (family.m_Asset.IsLeaf(i))
            {
                leaves.Add(i);
            }
        }
        m_Chunks = leaves.ToArray();
        visibleChunkIndices = roots.ToArray();
    }

    public NvBlastActor(NvBlastFamily family, IntPtr actor)
    {
        m_Family = family;
        m_Chunks = family.m_SplitActors[(int)actor - 1];
        visibleChunkIndices = m_Chunks;
    }

    public uint[] visibleChunkIndices { get; }

    public uint Split(NvBlastActorSplitEvent result, uint newActorsMaxCount)
    {
        List<uint[]> groups = BondedGroups();
        if (groups.Count < 2)
        {
            return 0;
        }
        uint count = Math.Min((uint)groups.Count, newActorsMaxCount);
        for (int i = 0; i < count; i++)
        {
            m_Family.m_SplitActors.Add(groups[i]);
            // Each new actor handle is a 1-based index into the family's split list, not a native
            // actor pointer as Blast writes.
            Marshal.WriteIntPtr(result.newActors, i * IntPtr.Size, new IntPtr(m_Family.m_SplitActors.Count));
        }
        return count;
    }

    /// <summary>
    /// The damage program is never called: the radial falloff is computed here from the damage
    /// description and no chunk fractures are made, whereas Blast runs the given graph and subgraph
    /// shaders.
    /// </summary>
    public void GenerateFracture(NvBlastFractureBuffers buffers, NvBlastDamageProgram program, NvBlastExtProgramParams programParams)
    {
        var damage = Marshal.PtrToStructure<NvBlastExtRadialDamageDesc>(programParams.damageDescBuffer);
        NvBlastBondDesc[] bonds = m_Family.m_Asset.m_Desc.bondDescs;
        uint count = 0;
        for (int i = 0; i < bonds.Length && count < buffers.bondFractureCount; i++)
        {
            NvBlastBond bond = bonds[i].bond;
            float dx = bond.c0 - damage.p0, dy = bond.c1 - damage.p1, dz = bond.c2 - damage.p2;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (!Owns(bonds[i]) || m_Family.m_BondHealths[i] <= 0 || distance > damage.maxRadius)
            {
                continue;
            }
            float falloff = distance <= damage.minRadius ? 1 : (damage.maxRadius - distance) / (damage.maxRadius - damage.minRadius);
            var fracture = new NvBlastBondFractureData { nodeIndex0 = bonds[i].chunk0, nodeIndex1 = bonds[i].chunk1, health = damage.damage * falloff, userdata = (uint)i };
            Marshal.StructureToPtr(fracture, buffers.bondFractures + (int)count * BOND_FRACTURE_SIZE, false);
            count++;
        }
        buffers.bondFractureCount = count;
        buffers.chunkFractureCount = 0;
    }

    public void ApplyFracture(NvBlastFractureBuffers buffers)
    {
        for (int i = 0; i < buffers.bondFractureCount; i++)
        {
            var fracture = Marshal.PtrToStructure<NvBlastBondFractureData>(buffers.bondFractures + i * BOND_FRACTURE_SIZE);
            m_Family.m_BondHealths[fracture.userdata] -= fracture.health;
        }
    }

    private bool Owns(NvBlastBondDesc bond) => Array.IndexOf(m_Chunks, bond.chunk0) >= 0 && Array.IndexOf(m_Chunks, bond.chunk1) >= 0;

    // The actor's chunks grouped by the bonds still holding them together.
    private List<uint[]> BondedGroups()
    {
        NvBlastBondDesc[] bonds = m_Family.m_Asset.m_Desc.bondDescs;
        var groups = new List<uint[]>();
        var left = new List<uint>(m_Chunks);
        while (left.Count > 0)
        {
            var group = new List<uint> { left[0] };
            left.RemoveAt(0);
            for (int g = 0; g < group.Count; g++)
            {
                for (int i = 0; i < bonds.Length; i++)
                {
                    if (m_Family.m_BondHealths[i] <= 0)
                    {
                        continue;
                    }
                    uint other = bonds[i].chunk0 == group[g] ? bonds[i].chunk1 : bonds[i].chunk1 == group[g] ? bonds[i].chunk0 : uint.MaxValue;
                    if (left.Remove(other))
                    {
                        group.Add(other);
                    }
                }
            }
            groups.Add(group.ToArray());
        }
        return groups;
    }
}
