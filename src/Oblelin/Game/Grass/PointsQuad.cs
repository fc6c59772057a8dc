/*
 * Generates a regular grid of grass points for one quad and turns them into blade meshes on the
 * GPU. Generate fills the points from a density. GenerateMeshes optionally thins them by the
 * graphics density, feeds them in batches of at most pointsPerMesh to the CSMain kernel, and
 * copies each batch's vertices and indices into its own Mesh. The resulting array is kept and
 * returned by later calls until one of its meshes is missing.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using Oblelin.Engine;
using float3 = Unity.Mathematics.float3;
using Random = UnityEngine.Random;

namespace Oblelin.Game.Grass
{
    [System.Serializable]
    public class PointsQuad
    {
        [SerializeField] private int2 m_quadSize;
        [SerializeField] private List<Vector3> m_points = new List<Vector3>();
        [SerializeField] private float m_density;
        [SerializeField] private Mesh[] m_meshes;

        public Mesh[] Meshes => m_meshes;
        public float Density => m_density;

        public PointsQuad(int2 quadSize)
        {
            m_quadSize = quadSize;
        }

        public void Generate(float density)
        {
            m_density = density;
            
            // Spacing giving about density points per unit area: density 4 gives stride 0.5, so a
            // 4x4 quad gets 8 by 8 = 64 points.
            var stride = 1f / math.sqrt(density);
            
            // Points are appended to the list, not replaced.
            for (var x = 0f; x < m_quadSize.x; x += stride)
            {
                for (var z = 0f; z < m_quadSize.y; z += stride)
                {
                    float3 point = new float3(x, 0f, z);
                    Add(point);
                }
            }
        }

        private void Add(Vector3 point)
        {
            m_points.Add(point);
        }

        public void GenerateMeshes(GrassGenerationSettings settings, GrassGraphicsSettings graphicsSettings, int pointsPerMesh = 10000)
        {
            // An existing array with no null entries, including an empty one, is kept as is,
            // whatever settings are passed now.
            if (m_meshes != null)
            {
                bool exists = true;

                for (var i = 0; i < m_meshes.Length; i++)
                {
                    if (m_meshes[i] == null)
                    {
                        exists = false;
                        break;
                    }
                }

                if (exists)
                {
                    return;
                }
            }

            var meshesList = new List<Mesh>();

            List<Vector3> points = m_points;

            // Keeps each point with probability equal to the graphics density, so 0.5 keeps about
            // half; the kept set differs between builds.
            if (graphicsSettings.Density < 1f)
            {
                List<Vector3> createdPoints = new List<Vector3>();
                
                for (var i = 0; i < m_points.Count; i++)
                {
                    if (Random.value < graphicsSettings.Density)
                    {
                        createdPoints.Add(m_points[i]);
                    }
                }

                points = createdPoints;
            }

            // Scaled by detail, rounded and kept at least 1: 4 segments at detail 0.5 give 2.
            var bladeSegmentsCount = (int) math.max(1f, math.round(settings.BladeSegmentsCount * graphicsSettings.Details));
            var pointsCount = points.Count;
            var batchIndex = 0;

            // With no points the mesh array becomes empty and no GPU work is done.
            if (pointsCount == 0)
            {
                m_meshes = meshesList.ToArray();
                return;
            }

            var computeShader = SingletonScriptableObject<ComputeGeometrySettings>.Instance.GrassComputeShader;

            // Buffers are sized for the largest batch, so every later, smaller batch fits.
            int count = System.Math.Min(pointsCount, pointsPerMesh);
            // Per point: 2 vertices per segment plus 2, and 6 indices per segment; 2 segments give
            // 6 vertices and 12 indices.
            int vertexCount = bladeSegmentsCount * 2 + 2;
            int triangleCount = bladeSegmentsCount * 6;

            using (ComputeBuffer pointsBuffer = new ComputeBuffer(count, sizeof(float) * 3))
            using (ComputeBuffer verticesBuffer = new ComputeBuffer(count * vertexCount, ComputeResultVertex.STRIDE, ComputeBufferType.Structured))
            using (ComputeBuffer trianglesBuffer = new ComputeBuffer(count * triangleCount, sizeof(int), ComputeBufferType.Structured))
            {
                uint threadGroupSize, x, y;
                int kernel = computeShader.FindKernel("CSMain");
                computeShader.GetKernelThreadGroupSizes(kernel, out threadGroupSize, out x, out y);
                computeShader.SetBuffer(kernel, "_Positions", pointsBuffer);
                computeShader.SetBuffer(kernel, "_ResultVertices", verticesBuffer);
                computeShader.SetBuffer(kernel, "_ResultIndices", trianglesBuffer);
                
                settings.Apply(computeShader, bladeSegmentsCount);
                
                while (pointsCount > 0)
                {
                    // Example: 25000 points with 10000 per mesh give batches of 10000, 10000 and
                    // 5000.
                    count = math.min(pointsCount, pointsPerMesh);

                    try
                    {
                        // The batch offset in points is batchIndex * pointsPerMesh.
                        pointsBuffer.SetData(points, batchIndex * pointsPerMesh, 0, count);
                        computeShader.SetInt("_Size", count);
                        // Enough thread groups to cover count points, for example 5000 points in
                        // groups of 64 need 79 groups.
                        computeShader.Dispatch(kernel, Mathf.CeilToInt(count / (float) threadGroupSize), 1, 1);

                        int verticesCountForPrefab = count * vertexCount;
                        int trianglesCountForPrefab = count * triangleCount;

                        ComputeResultVertex[] vertices = new ComputeResultVertex[verticesCountForPrefab];
                        int[] triangles = new int[trianglesCountForPrefab];

                        // GetData fills the array's length, so a last, smaller batch reads only
                        // the leading part of the buffers.
                        verticesBuffer.GetData(vertices);
                        trianglesBuffer.GetData(triangles);
                        
                        Mesh mesh = new Mesh();
                        meshesList.Add(mesh);
                        mesh.indexFormat = IndexFormat.UInt32;
                        if (mesh.vertexCount > vertices.Length)
                        {
                            mesh.Clear();
                        }

                        // Validation and bounds are skipped per call; bounds are computed once
                        // after the indices are set.
                        MeshUpdateFlags flags = MeshUpdateFlags.DontValidateIndices | MeshUpdateFlags.DontRecalculateBounds;

                        mesh.SetVertexBufferParams(verticesCountForPrefab, s_vertexBufferDescriptor);
                        mesh.SetVertexBufferData(vertices, 0, 0, verticesCountForPrefab, 0, flags);

                        mesh.SetIndices(triangles, MeshTopology.Triangles, 0, updateBoundingBox:false);
                        mesh.RecalculateBounds();
                        // Passing true frees the CPU-side copy, making the mesh no longer readable
                        // from script.
                        mesh.UploadMeshData(true);

                        pointsCount -= count;
                        batchIndex++;
                    }
                    catch (System.Exception exception)
                    {
                        // A failure logs and leaves m_meshes as it was; meshes built earlier in
                        // this call are not stored.
                        Debug.LogException(exception);
                        return;
                    }
                }

                m_meshes = meshesList.ToArray();
            }
        }

        /// <summary>
        /// Matches ComputeResultVertex field order: position, UV as TexCoord0, pivot as TexCoord1,
        /// all in stream 0.
        /// </summary>
        private static VertexAttributeDescriptor[] s_vertexBufferDescriptor = new VertexAttributeDescriptor[] {
            new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3, 0),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.Float32, 2, 0),
            new VertexAttributeDescriptor(VertexAttribute.TexCoord1, VertexAttributeFormat.Float32, 2, 0)};

        private struct ComputeResultVertex
        {
            public float3 Position;
            public float2 UV;
            public float2 Pivot;

            /// <summary>
            /// The byte stride of the vertex compute buffer, 28 bytes, the same layout the mesh
            /// vertex descriptor declares.
            /// </summary>
            public const int STRIDE = 3 * sizeof(float) +
                                      2 * sizeof(float) +
                                      2 * sizeof(float);
        }
    }
}
