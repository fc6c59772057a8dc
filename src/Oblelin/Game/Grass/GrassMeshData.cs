/*
 * Holds the painted data texture and quad layout for a grass area and turns them into a list of
 * grass quads to draw. GetQuads builds, or takes from a static cache, one PointsQuad per quad size
 * and density, and has it build its meshes. It then runs a compute kernel over the data texture to
 * flag used grid cells and emits one GrassQuad per flagged cell. Every emitted quad shares the
 * same Mesh array and differs only in Position.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using JacksonDunstan.NativeCollections;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.Rendering;
using float3 = Unity.Mathematics.float3;
using Random = UnityEngine.Random;

namespace Oblelin.Game.Grass
{
    [PreferBinarySerialization]
    public class GrassMeshData : SerializedScriptableObject
    {
        [SerializeField] private GenerationData m_generationData;
        [SerializeField] private int2 m_quadSize = new int2(4, 4);
        /// <summary>
        /// A negative density is replaced by the generation data's density on the first GetQuads
        /// call and then kept in this serialized field.
        /// </summary>
        [SerializeField] private float m_density = -1f;
        [SerializeField] [HideInInspector] private List<Vector3> m_points;
        [SerializeField] [HideInInspector] private List<Color> m_params;
        [SerializeField] private Texture2D m_data;
        [SerializeField] private int2 m_dataTextureSize = new int2(1024, 1024);

        /// <summary>
        /// One entry per grid cell, row-major; after ValidateUsedQuads a nonzero entry marks a cell
        /// that gets a GrassQuad.
        /// </summary>
        private int[] m_usedQuads;
        /// <summary>
        /// Static, so the cache is shared by every GrassMeshData and lasts until ClearCache; keyed
        /// by quad size, then by exact density value.
        /// </summary>
        private static Dictionary<int2, Dictionary<float, PointsQuad>> m_quadsCache = new Dictionary<int2, Dictionary<float, PointsQuad>>();

        private void UpdateDataTextureSize()
        {
            // Rescales the drawn data texture in place to the configured size.
            ScaleTexture(m_data, m_dataTextureSize.x, m_dataTextureSize.y, FilterMode.Trilinear);
        }

        public GenerationData GenerationData => m_generationData;
        public int2 QuadSize => m_quadSize;
        public Texture2D DrawnData => m_data;
        
        /// <summary>
        /// Draws the texture into a temporary RenderTexture of the target size, resizes the
        /// texture, then reads the rendered pixels back from the active render target, which
        /// SetRenderTarget made the temporary one.
        /// </summary>
        private static void ScaleTexture(Texture2D tex, int width, int height, FilterMode mode = FilterMode.Trilinear)
        {
            Rect texR = new Rect(0, 0, width, height);
            tex.filterMode = mode;
            tex.Apply(false);
            RenderTexture rt = new RenderTexture(width, height, 32);
            rt.wrapMode = TextureWrapMode.Clamp;
            
            Graphics.SetRenderTarget(rt);
            // Maps the unit square to the whole target so the draw at (0,0,1,1) covers every
            // pixel.
            GL.LoadPixelMatrix(0, 1, 1, 0);
            GL.Clear(true, true, new Color(0, 0, 0, 0));
            Graphics.DrawTexture(new Rect(0, 0, 1, 1), tex);
            tex.Resize(width, height);
            tex.ReadPixels(texR, 0, 0, true);
            tex.Apply(true);
            rt.Release();
        }
        
        public void ClearCache()
        {
            m_quadsCache.Clear();
        }

        private void ValidateUsedQuads(int2 size)
        {
            var computeShader = SingletonScriptableObject<ComputeGeometrySettings>.Instance.GrassComputeShader;
            // Ceiling division counts partial cells: a size of 10 with quad size 4 gives 3 cells.
            var quadsCount = new int2(
                (int) math.ceil(size.x / (float) m_quadSize.x), 
                (int) math.ceil(size.y / (float) m_quadSize.y));

            using (ComputeBuffer buff = new ComputeBuffer(quadsCount.x * quadsCount.y, sizeof(int), ComputeBufferType.Structured))
            {
                // The array is reused when the cell count is unchanged and zeroed either way, so
                // flags from an earlier call do not carry over.
                if (m_usedQuads == null || m_usedQuads.Length != quadsCount.x * quadsCount.y)
                {
                    m_usedQuads = new int[quadsCount.x * quadsCount.y];
                }

                System.Array.Clear(m_usedQuads, 0, m_usedQuads.Length);
                buff.SetData(m_usedQuads);
                
                int kernel = computeShader.FindKernel("CalculateQuads");
                computeShader.SetTexture(kernel, "_DataTexture", m_data);
                computeShader.SetVector("_DataTextureSize", new Vector4(m_data.width, m_data.height));
                computeShader.SetVector("_QuadsCount", new Vector4(quadsCount.x, quadsCount.y));
                computeShader.SetBuffer(kernel, "_UsedQuads", buff);
                // One thread group per data texture texel in x and y.
                computeShader.Dispatch(kernel, m_data.width, m_data.height, 1);

                buff.GetData(m_usedQuads);
            }
        }

        public List<GrassQuad> GetQuads(int2 size, GrassGenerationSettings settings, GrassGraphicsSettings graphicsSettings, List<GrassQuad> resultQuads = null, int pointsPerMesh = 30000)
        {
            if (m_density < 0)
            {
                m_density = m_generationData.Density;
            }
            
            if (resultQuads == null)
            {
                resultQuads = new List<GrassQuad>();
            }
            resultQuads.Clear();
                
            // A graphics density of zero yields an empty list without touching the cache or the
            // GPU.
            if (graphicsSettings.Density == 0f)
            {
                return resultQuads;
            }

            if (!m_quadsCache.ContainsKey(m_quadSize))
            {
                m_quadsCache.Add(m_quadSize, new Dictionary<float, PointsQuad>());
            }

            var savedQuads = m_quadsCache[m_quadSize];

            if (!savedQuads.ContainsKey(m_density))
            {
                // Built once per quad size and density; later calls with the same pair reuse its
                // points and meshes.
                PointsQuad savedQuad = new PointsQuad(m_quadSize);
                savedQuad.Generate(m_density);
                savedQuads.Add(m_density, savedQuad);
            }

            ValidateUsedQuads(size);

            var quad = m_quadsCache[m_quadSize][m_density];
            // Meshes are built only if the cached quad has none usable yet, so every emitted quad
            // shares them.
            quad.GenerateMeshes(settings, graphicsSettings, pointsPerMesh);

            var quadsCount = new int2(
                (int) math.ceil(size.x / (float) m_quadSize.x), 
                (int) math.ceil(size.y / (float) m_quadSize.y));

            for (var i = 0; i < m_usedQuads.Length; i++)
            {
                if (m_usedQuads[i] != 0)
                {
                    // Row-major index to cell origin: with 3 cells per row and quad size 4, index
                    // 4 maps to (4, 4).
                    Vector2 pos = new Vector2(
                        (i % quadsCount.x) * m_quadSize.x,  
                        (i / quadsCount.x) * m_quadSize.y);
                
                    resultQuads.Add(new GrassQuad()
                    {
                        Position = pos, 
                        Meshes = quad.Meshes
                    });
                }
            }

            return resultQuads;
        }

        private void OnEnable()
        {
            if (m_data != null)
            {
                // Keeps the configured size equal to the actual texture size when the asset loads.
                if (m_dataTextureSize.x != m_data.width || m_dataTextureSize.y != m_data.height)
                {
                    m_dataTextureSize.x = m_data.width;
                    m_dataTextureSize.y = m_data.height;
                }
            }
        }
    }
    
    [System.Serializable]
    public class GrassPointData
    {
        [SerializeField] public Vector3 Position { get; set; }
        [SerializeField] public Vector4 Params { get; set; }
        [SerializeField] public int MeshIndex { get; set; }
        [SerializeField] public int Index { get; set; }
        [SerializeField] public int GenerationIndex { get; set; }

        public GrassPointData()
        {
            // MeshIndex starts at -1 rather than 0.
            MeshIndex = -1;
        }
    }

    public class GrassQuad
    {
        public Mesh[] Meshes { get; set; }
        public Vector2 Position { get; set; }
    }
}
