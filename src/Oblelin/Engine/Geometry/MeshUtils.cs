/*
 * Builds one quad mesh in the plane of two chosen axes, spanning offset to 1 on each with the
 * third coordinate 0. The defaults give a 2×2 square centred on the origin in the XZ plane.
 */
using UnityEngine;

namespace Oblelin.Engine.Geometry
{
    public static class MeshUtils
    {
        public static Mesh CreateQuad(int firstAxis = 0, int secondAxis = 2, float offset = -1f, bool reverse = false)
        {
            var mesh = new Mesh();

            Vector3[] vertices = new Vector3[4];
            Vector3 o = Vector3.zero;
            o[firstAxis] = offset;
            o[secondAxis] = offset;
            vertices[0] = o;
            o[firstAxis] = 1;
            o[secondAxis] = offset;
            vertices[1] = o;
            o[firstAxis] = 1;
            o[secondAxis] = 1;
            vertices[2] = o;
            o[firstAxis] = offset;
            o[secondAxis] = 1;
            vertices[3] = o;


            // reverse swaps the triangle winding, so the opposite side becomes the front face.
            int[] tris = reverse ? new int[] { 0, 1, 2, 0, 2, 3 } : new int[] { 0, 2, 1, 0, 3, 2 };

            // UVs follow vertex order: vertex 0 at (offset, offset) maps to (0,0) and vertex 2 at
            // (1,1) maps to (1,1).
            var Uvs = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(1, 1),
                new Vector2(0, 1),
            };


            mesh.SetVertices(vertices);
            mesh.SetIndices(tris, MeshTopology.Triangles, 0);
            mesh.SetUVs(0, Uvs);

            return mesh;
        }
    }
}
