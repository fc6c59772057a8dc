// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property overrides, kept by id.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
    }
}
