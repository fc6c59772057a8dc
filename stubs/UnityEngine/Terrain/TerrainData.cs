// Stand-in for UnityEngine.TerrainData: a terrain's size, heightmap and splat layers; none are loaded here, so it is empty.
namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        public Vector3 size { get; set; }
        public int heightmapResolution { get; }
        public Vector3 heightmapScale { get; }
        public RenderTexture heightmapTexture { get; }
        public int alphamapWidth { get; }
        public int alphamapHeight { get; }
        public TerrainLayer[] terrainLayers { get; set; } = new TerrainLayer[0];

        public float[,,] GetAlphamaps(int x, int y, int width, int height) => new float[height, width, terrainLayers.Length];
    }
}
