// Stand-in for UnityEngine.Rendering.HighDefinition.HDShaderPassNames: HDRP's shader pass tags.
namespace UnityEngine.Rendering.HighDefinition
{
    public static class HDShaderPassNames
    {
        public static readonly ShaderTagId s_ForwardName = new ShaderTagId("Forward");
        public static readonly ShaderTagId s_ForwardOnlyName = new ShaderTagId("ForwardOnly");
        public static readonly ShaderTagId s_SRPDefaultUnlitName = new ShaderTagId("SRPDefaultUnlit");
    }
}
