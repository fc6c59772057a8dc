// Stand-in for NvBlastBond: a bond's contact area, centroid and normal.
using System;

[Serializable]
public struct NvBlastBond
{
    public float n0;
    public float n1;
    public float n2;
    public float area;
    public float c0;
    public float c1;
    public float c2;
}
