// Stand-in for UnityEngine.TerrainLayer: a terrain texture layer (used by name).
namespace UnityEngine
{
    public sealed class TerrainLayer : Object
    {
    }
}
