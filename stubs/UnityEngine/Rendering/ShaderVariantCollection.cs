// Stand-in for UnityEngine.ShaderVariantCollection: a set of shader variants to warm up; warming up only marks it done.
namespace UnityEngine
{
    public sealed class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }

        public void WarmUp()
        {
            isWarmedUp = true;
        }
    }
}
