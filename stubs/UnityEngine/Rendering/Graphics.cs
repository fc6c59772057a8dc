// Stand-in for UnityEngine.Graphics: draw, blit and render-target calls; nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0,
            MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }

        /// <summary>
        /// Leaves dest unchanged, while Unity copies source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void SetRenderTarget(RenderTexture rt)
        {
        }

        public static void SetRandomWriteTarget(int index, RenderTexture uav)
        {
        }
    }
}
