// Stand-in for UnityEngine.Mesh: vertex, index and UV data it keeps; nothing is uploaded to a GPU.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Indices = new int[0];
        private readonly Dictionary<int, Vector2[]> m_Uvs = new Dictionary<int, Vector2[]>();
        private int m_VertexBufferCount;

        public IndexFormat indexFormat { get; set; }
        public int vertexCount => System.Math.Max(m_Vertices.Length, m_VertexBufferCount);

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        public int[] triangles
        {
            get => (int[])m_Indices.Clone();
            set => m_Indices = (int[])value.Clone();
        }

        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;

        public void GetVertices(List<Vector3> result)
        {
            result.Clear();
            result.AddRange(m_Vertices);
        }

        /// <summary>
        /// Topology, submesh and baseVertex are ignored and the one index list is replaced, whereas
        /// Unity keeps indices per submesh and applies baseVertex.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool updateBoundingBox = true, int baseVertex = 0)
        {
            m_Indices = (int[])indices.Clone();
        }

        public void SetUVs(int channel, Vector2[] uvs) => m_Uvs[channel] = (Vector2[])uvs.Clone();

        /// <summary>
        /// Only the count is kept, and vertexCount reports the larger of it and the vertex array,
        /// whereas Unity resizes the vertex data to this count and layout.
        /// </summary>
        public void SetVertexBufferParams(int vertexCount, params VertexAttributeDescriptor[] attributes)
        {
            m_VertexBufferCount = vertexCount;
        }

        /// <summary>
        /// The data is dropped, so vertices reads back unchanged, whereas Unity writes it into the
        /// vertex buffer.
        /// </summary>
        public void SetVertexBufferData<T>(T[] data, int dataStart, int meshBufferStart, int count, int stream = 0, MeshUpdateFlags flags = MeshUpdateFlags.Default)
            where T : struct
        {
        }

        internal Mesh Copy()
        {
            var copy = new Mesh { m_Vertices = m_Vertices, m_Indices = m_Indices, m_VertexBufferCount = m_VertexBufferCount, indexFormat = indexFormat };
            foreach (KeyValuePair<int, Vector2[]> uv in m_Uvs)
            {
                copy.m_Uvs.Add(uv.Key, uv.Value);
            }
            return copy;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Indices = new int[0];
            m_Uvs.Clear();
            m_VertexBufferCount = 0;
        }

        public void RecalculateBounds()
        {
        }

        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }
}
