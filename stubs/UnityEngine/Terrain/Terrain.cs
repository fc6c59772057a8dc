// Stand-in for UnityEngine.Terrain: a terrain and its data; with no heightmap loaded every height is zero, nothing is drawn.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }

        public float SampleHeight(Vector3 worldPosition) => 0f;
    }
}
