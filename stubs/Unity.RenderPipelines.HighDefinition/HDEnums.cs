// Stand-in for the HDRP enums the game names: FrameSettingsField, LitShaderMode, RenderQueueType, UserStencilUsage.
using System;

namespace UnityEngine.Rendering.HighDefinition
{
    /// <summary>
    /// Only two members; HDRP's enum has many more.
    /// </summary>
    public enum FrameSettingsField
    {
        LitShaderMode = 0,
        Shadowmask = 22
    }

    public enum LitShaderMode
    {
        Forward,
        Deferred
    }

    public enum RenderQueueType
    {
        Background,
        Opaque,
        AfterPostProcessOpaque,
        PreRefraction,
        Transparent,
        LowTransparent,
        AfterPostprocessTransparent,
        Overlay,
        Unknown,
        All
    }

    [Flags]
    public enum UserStencilUsage
    {
        AllUserBits = 192,
        UserBit0 = 64,
        UserBit1 = 128
    }
}
