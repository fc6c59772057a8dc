// Stand-in for UnityEngine.ShaderVariantCollection: a set of shader variants to warm up.
namespace UnityEngine
{
    public sealed class ShaderVariantCollection : Object
    {
    }
}
