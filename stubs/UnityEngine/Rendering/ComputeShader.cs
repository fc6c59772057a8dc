// Stand-in for UnityEngine.ComputeShader: a compute program; kernels are not run.
namespace UnityEngine
{
    public sealed class ComputeShader : Object
    {
    }
}
