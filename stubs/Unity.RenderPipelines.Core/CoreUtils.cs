// Stand-in for UnityEngine.Rendering.CoreUtils: render pipeline helpers; render targets, keywords and draws are taken and nothing is drawn.
namespace UnityEngine.Rendering
{
    /// <summary>
    /// Unlike SRP Core, the render target, keyword and draw methods record nothing on the command
    /// buffer.
    /// </summary>
    public static class CoreUtils
    {
        public static void SetRenderTarget(CommandBuffer cmd, RTHandle buffer, ClearFlag clearFlag = ClearFlag.None)
        {
        }

        public static void SetRenderTarget(CommandBuffer cmd, RTHandle colorBuffer, RTHandle depthBuffer, ClearFlag clearFlag = ClearFlag.None)
        {
        }

        public static void SetKeyword(CommandBuffer cmd, string keyword, bool state)
        {
        }

        public static void DrawRendererList(ScriptableRenderContext renderContext, CommandBuffer cmd, RendererList rendererList)
        {
        }

        public static void DrawFullScreen(CommandBuffer commandBuffer, Material material, RTHandle colorBuffer, MaterialPropertyBlock properties = null, int shaderPassId = 0)
        {
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}
