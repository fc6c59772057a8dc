// Stand-in for UnityEngine.Rendering.ShaderTagId: a shader pass tag by name.
namespace UnityEngine.Rendering
{
    public struct ShaderTagId
    {
    }
}
