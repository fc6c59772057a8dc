// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassUtils: blur and copy helpers for custom passes; nothing is drawn.
namespace UnityEngine.Rendering.HighDefinition
{
    public static class CustomPassUtils
    {
        public static void GaussianBlur(ref CustomPassContext ctx, RTHandle source, RTHandle destination, RTHandle tempTarget, int sampleCount = 9,
            float radius = 5f, int sourceMip = 0, int destMip = 0, bool downSample = true)
        {
        }

        public static void Copy(ref CustomPassContext ctx, RTHandle source, RTHandle destination, int sourceMip = 0, int destMip = 0)
        {
        }
    }
}
