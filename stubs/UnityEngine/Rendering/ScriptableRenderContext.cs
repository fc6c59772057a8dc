// Stand-in for UnityEngine.Rendering.ScriptableRenderContext: the render pipeline's context; nothing is culled or submitted.
namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext
    {
        public CullingResults Cull(ref ScriptableCullingParameters parameters) => default;

        public void SetupCameraProperties(Camera camera, bool stereoSetup = false)
        {
        }
    }
}
