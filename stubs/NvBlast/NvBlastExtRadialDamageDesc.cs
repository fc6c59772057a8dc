// Stand-in for NvBlastExtRadialDamageDesc: a radial damage at a point with its falloff radii.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NvBlastExtRadialDamageDesc
{
    public float damage;
    public float p0;
    public float p1;
    public float p2;
    public float minRadius;
    public float maxRadius;
}
