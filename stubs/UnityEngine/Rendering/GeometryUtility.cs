// Stand-in for UnityEngine.GeometryUtility: frustum planes from a camera or matrix, and plane-versus-bounds tests.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(worldToProjectionMatrix, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            CalculateFrustumPlanes(camera.cullingMatrix, planes);
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float radius = bounds.extents.x * Mathf.Abs(n.x) + bounds.extents.y * Mathf.Abs(n.y) + bounds.extents.z * Mathf.Abs(n.z);
                if (Vector3.Dot(n, bounds.center) + plane.distance + radius < 0f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The length of planes is not checked: six entries are written, whereas Unity throws
        /// unless the array holds exactly six.
        /// </summary>
        private static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
        {
            planes[0] = MakePlane(m.m30 + m.m00, m.m31 + m.m01, m.m32 + m.m02, m.m33 + m.m03);
            planes[1] = MakePlane(m.m30 - m.m00, m.m31 - m.m01, m.m32 - m.m02, m.m33 - m.m03);
            planes[2] = MakePlane(m.m30 + m.m10, m.m31 + m.m11, m.m32 + m.m12, m.m33 + m.m13);
            planes[3] = MakePlane(m.m30 - m.m10, m.m31 - m.m11, m.m32 - m.m12, m.m33 - m.m13);
            planes[4] = MakePlane(m.m30 + m.m20, m.m31 + m.m21, m.m32 + m.m22, m.m33 + m.m23);
            planes[5] = MakePlane(m.m30 - m.m20, m.m31 - m.m21, m.m32 - m.m22, m.m33 - m.m23);
        }

        private static Plane MakePlane(float a, float b, float c, float d)
        {
            var normal = new Vector3(a, b, c);
            float length = normal.magnitude;
            return new Plane { normal = normal / length, distance = d / length };
        }
    }
}
