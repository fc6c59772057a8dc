// Stand-in for NvBlastBondDesc: a bond between two chunks of an asset description.
using System;

[Serializable]
public struct NvBlastBondDesc
{
    public NvBlastBond bond;
    public uint chunk0;
    public uint chunk1;
}
