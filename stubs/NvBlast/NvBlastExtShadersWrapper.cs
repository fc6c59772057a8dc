// Stand-in for NvBlastExtShadersWrapper: the falloff damage shaders; there is no native Blast library here, so they are null.
using System;

public static class NvBlastExtShadersWrapper
{
    public static readonly IntPtr NvBlastExtFalloffGraphShader = IntPtr.Zero;
    public static readonly IntPtr NvBlastExtFalloffSubgraphShader = IntPtr.Zero;
}
