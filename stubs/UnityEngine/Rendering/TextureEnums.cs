// Stand-in for UnityEngine's texture and mesh enums: FilterMode, TextureFormat, TextureWrapMode, RenderTextureFormat, MeshTopology, ComputeBufferType, CameraType.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Points = 5
    }

    public enum ComputeBufferType
    {
        Default = 0,
        Structured = 16
    }

    public enum CameraType
    {
        Game = 1,
        SceneView = 2
    }
}
