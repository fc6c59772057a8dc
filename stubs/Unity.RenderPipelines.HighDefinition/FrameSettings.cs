// Stand-in for UnityEngine.Rendering.HighDefinition.FrameSettings: which HDRP features a camera renders with; none is enabled here.
namespace UnityEngine.Rendering.HighDefinition
{
    public struct FrameSettings
    {
        public LitShaderMode litShaderMode { get; set; }

        public bool IsEnabled(FrameSettingsField field) => false;
    }
}
