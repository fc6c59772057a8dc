// Stand-in for UnityEngine.TerrainLayer: a terrain texture layer.
namespace UnityEngine
{
    public sealed class TerrainLayer : Object
    {
    }
}
