// Stand-in for UnityEngine.Rendering.HighDefinition.HDShaderPassNames: HDRP shader pass tags.
namespace UnityEngine.Rendering.HighDefinition
{
    public static class HDShaderPassNames
    {
    }
}
