// Stand-in for NvBlastFamily: the family of actors an asset's pieces belong to.
public class NvBlastFamily
{
    internal readonly NvBlastAsset m_Asset;

    public NvBlastFamily(NvBlastAsset asset)
    {
        m_Asset = asset;
    }
}
