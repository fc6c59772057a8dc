// Stand-in for the Core render pipeline's enums: ClearFlag, DepthBits, MaterialQuality.
using System;

namespace UnityEngine.Rendering
{
    [Flags]
    public enum ClearFlag
    {
        None = 0,
        Color = 1,
        Depth = 2,
        Stencil = 4,
        DepthStencil = Depth | Stencil,
        ColorStencil = Color | Stencil,
        All = Color | Depth | Stencil
    }

    public enum DepthBits
    {
        None = 0,
        Depth8 = 8,
        Depth16 = 16,
        Depth24 = 24,
        Depth32 = 32
    }

    [Flags]
    public enum MaterialQuality
    {
        Low = 1,
        Medium = 2,
        High = 4
    }
}
