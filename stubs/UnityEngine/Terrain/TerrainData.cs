// Stand-in for UnityEngine.TerrainData: a terrain's heights and layers.
namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
    }
}
