// Stand-in for NvBlastFamily: the family of actors an asset's pieces belong to; holds the health of the asset's
// bonds, which its actors' fractures lower, and the actors a split makes until the caller wraps them.
using System.Collections.Generic;

public class NvBlastFamily
{
    internal readonly NvBlastAsset m_Asset;
    internal float[] m_BondHealths;
    internal readonly List<uint[]> m_SplitActors = new List<uint[]>();

    public NvBlastFamily(NvBlastAsset asset)
    {
        m_Asset = asset;
    }
}
