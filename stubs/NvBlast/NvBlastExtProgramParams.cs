// Stand-in for NvBlastExtProgramParams: the damage description, material and accelerator handed to the damage shaders.
using System;

public struct NvBlastExtProgramParams
{
    public IntPtr damageDescBuffer;
    public IntPtr material;
    public IntPtr accelerator;
}
