// Stand-in for UnityEngine.Rendering.GraphicsSettings: the active render pipeline asset.
namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
    }
}
