// Stand-in for NvBlastDamageProgram: the graph and subgraph damage shaders of a fracture.
using System;

public struct NvBlastDamageProgram
{
    public IntPtr graphShaderFunction;
    public IntPtr subgraphShaderFunction;
}
