/*
 * Geometry and physics helpers for fracture chunks: mesh volume and center of mass from signed
 * tetrahedra, triangle area and normal, in-plane triangle overlap, and a snapshot of a rigidbody's
 * pose and velocity. SetupAsset ties the bonding parts together: chunk descriptors take each
 * chunk's local position and volume, GeneratePossibleBonds pairs chunks whose colliders overlap,
 * TryBond keeps pairs whose surface triangles touch, and the resulting descriptor goes to the
 * root's asset. Descriptor and bond indices all refer to positions in the chunks array passed in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fracturing
{
    public static class PhysicsUtils
    {
        /// <summary>
        /// Value snapshot of a body's local pose and linear velocity, restored later with Apply; as
        /// a struct, each copy is independent.
        /// </summary>
        public struct RBData
        {
            private Vector3 m_localPosition;
            private Quaternion m_localRotation;
            private Vector3 m_velocity;

            public RBData(Rigidbody rigidBody)
            {
                m_velocity = rigidBody.velocity;
                Transform tr = rigidBody.transform;
                m_localPosition = tr.localPosition;
                m_localRotation = tr.localRotation;
            }

            /// <summary>
            /// Restores the captured local pose and sets velocity to the captured one times scale;
            /// e.g. (4, 0, 0) with scale 0.5 becomes (2, 0, 0). Angular velocity is not touched.
            /// </summary>
            public void Apply(Rigidbody rigidBody, float scale)
            {
                Transform tr = rigidBody.transform;
                tr.localPosition = m_localPosition;
                tr.localRotation = m_localRotation;
                rigidBody.velocity = m_velocity * scale;
            }
        }

        /// <summary>
        /// World-unit tolerance for how far a B vertex may lie from triangle A's plane and still
        /// count as touching in TryBond.
        /// </summary>
        public const float COLLISION_OFFSET_EPS = 0.0001f;

        private const float ONE_THIRD = 1.0f / 3.0f;
        private const float ONE_FORTH = 0.25f;
        /// <summary>
        /// Tetrahedron volume is a sixth of the scalar triple product.
        /// </summary>
        private const float ONE_OF_SIX = 1.0f / 6.0f;

        /// <summary>
        /// Splits the mesh into tetrahedra from its local origin to each triangle and averages
        /// their centroids weighted by signed volume, giving a mesh-local point. For a closed,
        /// consistently wound mesh the origin need not be inside, as negative volumes cancel. A
        /// zero total volume, as with an empty mesh, divides by zero.
        /// </summary>
        public static Vector3 CalcCenterOfMass(Mesh mesh)
        {
            int[] tris = mesh.triangles;
            Vector3[] verts = mesh.vertices;

            int trisLength = tris.Length;
            Vector3 centerOfMass = Vector3.zero;
            float volume = 0;

            for (int i = 0; i < trisLength; i += 3)
            {
                int indexA = tris[i];
                int indexB = tris[i + 1];
                int indexC = tris[i + 2];

                Vector3 vertexA = verts[indexA];
                Vector3 vertexB = verts[indexB];
                Vector3 vertexC = verts[indexC];

                float triangleVolume = CalcVolume(vertexA, vertexB, vertexC);
                volume += triangleVolume;

                // The fourth corner is the origin, so the centroid is a quarter of A + B + C; e.g.
                // (4,0,0), (0,4,0), (0,0,4) give (1, 1, 1).
                Vector3 tetrahedronCenter = (vertexA + vertexB + vertexC) * PhysicsUtils.ONE_FORTH;

                centerOfMass += tetrahedronCenter * triangleVolume;
            }

            centerOfMass /= volume;

            return centerOfMass;
        }

        /// <summary>
        /// Volume-weighted mean of per-part centers over parallel lists; volumes needs at least
        /// coms.Count entries. E.g. (0,0,0) with volume 1 and (3,0,0) with volume 2 give (6,0,0) /
        /// 3 = (2,0,0). Volumes summing to zero divide by zero.
        /// </summary>
        public static Vector3 CalcCenterOfMass(List<Vector3> coms, List<float> volumes)
        {
            Vector3 comSum = Vector3.zero;
            float volumeSum = 0;

            for (int i = 0, length = coms.Count; i < length; i++)
            {
                float volume = volumes[i];
                volumeSum += volume;

                Vector3 com = coms[i];
                comSum += com * volume;
            }

            return comSum / volumeSum;
        }

        /// <summary>
        /// Signed enclosed volume in unscaled mesh units, summed over tetrahedra from the local
        /// origin; its sign depends on triangle winding.
        /// </summary>
        public static float CalcVolume(Mesh mesh)
        {
            int[] tris = mesh.triangles;
            Vector3[] verts = mesh.vertices;

            int length = tris.Length;

            float volume = 0;

            for (int i = 0; i < length; i += 3)
            {
                int indexA = tris[i];
                int indexB = tris[i + 1];
                int indexC = tris[i + 2];

                Vector3 vertexA = verts[indexA];
                Vector3 vertexB = verts[indexB];
                Vector3 vertexC = verts[indexC];

                volume += CalcVolume(vertexA, vertexB, vertexC);
            }

            return volume;
        }

        /// <summary>
        /// Signed volume of the tetrahedron spanned by the origin and the three points. E.g.
        /// (1,0,0), (0,1,0), (0,0,1): Cross gives (1,0,0), Dot gives 1, so about 0.1667; swapping
        /// two points flips the sign.
        /// </summary>
        public static float CalcVolume(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            return Vector3.Dot(p1, Vector3.Cross(p2, p3)) * ONE_OF_SIX;
        }

        /// <summary>
        /// Reports whether the colliders overlap when placed at their transforms' world positions
        /// with identity rotation, so transform rotations are not applied; penetration direction
        /// and depth are discarded.
        /// </summary>
        public static bool CheckCollision(Transform aTransform, Transform bTransform, Collider aCollider, Collider bCollider)
        {
            Vector3 aPos = aTransform.position;
            Vector3 bPos = bTransform.position;

            bool result = Physics.ComputePenetration(aCollider, aPos, Quaternion.identity, bCollider, bPos, Quaternion.identity,
                                                     out Vector3 direction, out float distance);

            return result;
        }

        /// <summary>
        /// Unit normal from the cross product of two edges leaving a; its direction follows the
        /// winding a, b, c, and a degenerate triangle yields the zero vector.
        /// </summary>
        public static Vector3 CalcNormal(Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 cross = Vector3.Cross(b - a, c - a);
            return cross.normalized;
        }

        /// <summary>
        /// Interval of projections onto axie of the pivot (the origin, since a and b are offsets
        /// from it) and the two offsets; projections 2 and -1 give (-1, 2).
        /// </summary>
        private static Vector2 Project2Sides(Vector3 axie, Vector3 a, Vector3 b)
        {
            float pA = Vector3.Dot(axie, a);
            float pB = Vector3.Dot(axie, b);

            float xMin = Mathf.Min(Mathf.Min(0, pA), pB);
            float xMax = Mathf.Max(0, pA);
            xMax = Mathf.Max(xMax, pB);

            return new Vector2(xMin, xMax);
        }

        /// <summary>
        /// Min and max of the three projections onto axie; 1, -3 and 2 give (-3, 2).
        /// </summary>
        private static Vector2 ProjectTriangle(Vector3 axie, Vector3 a, Vector3 b, Vector3 c)
        {
            float pA = Vector3.Dot(axie, a);
            float pB = Vector3.Dot(axie, b);
            float pC = Vector3.Dot(axie, c);

            float xMin = Mathf.Min(pA, pB);
            xMin = Mathf.Min(xMin, pC);

            float xMax = Mathf.Max(pA, pB);
            xMax = Mathf.Max(xMax, pC);

            return new Vector2(xMin, xMax);
        }

        /// <summary>
        /// A 90-degree rotation about the normal of triangle (pivot, ap, cp); applied to an
        /// in-plane edge direction it yields that edge's in-plane perpendicular, used as a
        /// separating axis.
        /// </summary>
        private static Quaternion GetAxieToNormalRotation(Vector3 pivot, Vector3 ap, Vector3 cp)
        {
            Vector3 pA = pivot - ap;
            Vector3 aB = pivot - cp;
            Vector3 cross = Vector3.Cross(pA, aB);
            Vector3 axie = cross.normalized;

            return Quaternion.AngleAxis(90, axie);
        }

        /// <summary>
        /// Separating-axis test on one axis: A's corners (pivot at origin plus two offsets) and B's
        /// offset corners are projected and their intervals compared.
        /// </summary>
        private static bool IsIntersecting(Vector3 axie, Vector3 a1a0, Vector3 a2a0, Vector3 b0a0, Vector3 b1a0, Vector3 b2a0, out Vector3 ap, out Vector3 bp)
        {
            ap = Project2Sides(axie, a1a0, a2a0);
            bp = ProjectTriangle(axie, b0a0, b1a0, b2a0);

            return InBounds(ap, bp);
        }

        /// <summary>
        /// Closed interval overlap, so touching ends count: (0, 2) against (2, 3) gives 0 &lt;= 3
        /// and 2 &gt;= 2, true.
        /// </summary>
        private static bool InBounds(
            float aMin, float aMax,
            float bMin, float bMax)
        {
            return aMin <= bMax && aMax >= bMin;
        }

        private static bool InBounds(Vector2 a, Vector2 b)
        {
            return InBounds(a.x, a.y, b.x, b.y);
        }

        /// <summary>
        /// Tests the three in-plane edge perpendiculars of triangle A as separating axes, each with
        /// coordinates relative to that edge's start vertex, and returns false at the first gap. No
        /// axis along A's normal or from B's edges is tried, so the result holds for triangles in
        /// about the same plane, which TryBond checks beforehand.
        /// </summary>
        public static bool TriangleVsTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector3 b2)
        {
            Vector3 a0a1 = a0 - a1;
            Vector3 a1a2 = a1 - a2;
            Vector3 a2a0 = a2 - a0;

            Vector3 a1a0 = a1 - a0;
            Vector3 a2a0_ = a2 - a0;

            Vector3 b0a0 = b0 - a0;
            Vector3 b1a0 = b1 - a0;
            Vector3 b2a0 = b2 - a0;

            // One rotation serves all three edges because they share A's plane.
            Quaternion pivot2Normal = GetAxieToNormalRotation(a0, a1, a2);

            if (!IsIntersecting(pivot2Normal * a0a1.normalized, a1a0, a2a0_, b0a0, b1a0, b2a0, out Vector3 ap, out Vector3 bp))
            {
                return false;
            }

            Vector3 a2a1 = a2 - a1;
            Vector3 b0a1 = b0 - a1;
            Vector3 b1a1 = b1 - a1;
            Vector3 b2a1 = b2 - a1;

            if (!IsIntersecting(pivot2Normal * a1a2.normalized, a2a1, a0a1, b0a1, b1a1, b2a1, out ap, out bp))
            {
                return false;
            }

            Vector3 a0a2 = a0 - a2;
            Vector3 b0a2 = b0 - a2;
            Vector3 b1a2 = b1 - a2;
            Vector3 b2a2 = b2 - a2;

            return IsIntersecting(pivot2Normal * a2a0.normalized, a0a2, a1a2, b0a2, b1a2, b2a2, out ap, out bp);
        }

        /// <summary>
        /// Arithmetic mean of the points; (0,0,0), (3,0,0), (0,3,0) give (1,1,0). With no points it
        /// divides by zero.
        /// </summary>
        public static Vector3 CalcAverage(params Vector3[] points)
        {
            int length = points.Length;
            Vector3 sum = Vector3.zero;

            for (int i = 0; i < length; i++)
            {
                sum += points[i];
            }

            return sum / length;
        }

        /// <summary>
        /// Heron's formula from the three side lengths; sides 3, 4, 5 give s = 6 and sqrt(6·3·2·1)
        /// = 6.
        /// </summary>
        public static float CalcArea(Vector3 v_a, Vector3 v_b, Vector3 v_c)
        {
            float a = Vector3.Distance(v_a, v_b);
            float b = Vector3.Distance(v_b, v_c);
            float c = Vector3.Distance(v_c, v_a);

            float triangle_half_perimeter = (a + b + c) * 0.5f;

            return Mathf.Sqrt(triangle_half_perimeter * (triangle_half_perimeter - a) * (triangle_half_perimeter - b) * (triangle_half_perimeter - c));
        }

        /// <summary>
        /// Sizes a sphere from the renderer's world bounds, turned into local units by dividing out
        /// lossyScale; collider.Collider must be a SphereCollider, or the cast yields null and the
        /// radius write throws. E.g. extents (2,2,2) at scale (2,2,2) give (1,1,1), magnitude about
        /// 1.732, times 0.3 about 0.52.
        /// </summary>
        public static void SetupCollider(DCollider collider, Renderer renderer, float scale = 0.3f)
        {
            Bounds bounds = renderer.bounds;
            Vector3 parentScale = renderer.transform.lossyScale;
            Vector3 extents = new Vector3(bounds.extents.x / parentScale.x,
                                          bounds.extents.y / parentScale.y,
                                          bounds.extents.z / parentScale.z);

            SphereCollider sphere = collider.Collider as SphereCollider;
            sphere.radius = extents.magnitude * scale;
            sphere.center = Vector3.zero;
        }

        /// <summary>
        /// Builds the descriptor, passes it with a one-slot-per-chunk array to the reorder call,
        /// then stores that array with the chunks and the descriptor on the root's asset. The asset
        /// is updated even when the returned result is false.
        /// </summary>
        public static bool SetupAsset(DRoot root, DChunk[] chunks)
        {
            NvBlastAssetDesc assetDesc = CreateAssetDesc(chunks);
            uint[] oldChunksOrder = new uint[chunks.Length];
            bool result = NvBlastExtUtilsWrapper.ReorderAssetDescChunks(assetDesc, oldChunksOrder);
            DAsset assetData = root.GetAsset();
            assetData.SetChunks(oldChunksOrder, chunks);
            assetData.SetSolverAssetDesc(assetDesc);
            return result;
        }

        /// <summary>
        /// The chunk count is chunks.Length, matching the chunk descriptor array by construction.
        /// </summary>
        private static NvBlastAssetDesc CreateAssetDesc(DChunk[] chunks)
        {
            NvBlastChunkDesc[] chunkDescs = GenerateChunkDescs(chunks);
            NvBlastBondDesc[] bondDescs = GenerateBondDescs(chunks);
            int chunksLength = chunks.Length;

            NvBlastAssetDesc assetDesc = new NvBlastAssetDesc()
            {
                chunkCount = (uint) chunksLength,
                chunkDescs = chunkDescs,
                bondCount = (uint) bondDescs.Length,
                bondDescs = bondDescs
            };

            return assetDesc;
        }

        /// <summary>
        /// One descriptor per chunk at the same index, with the chunk's local position as centroid
        /// and its physics volume; flags, userData and parent index are identical for every chunk.
        /// </summary>
        private static NvBlastChunkDesc[] GenerateChunkDescs(DChunk[] chunks)
        {
            int length = chunks.Length;
            NvBlastChunkDesc[] chunkDescs = new NvBlastChunkDesc[length];

            for (int i = 0; i < length; i++)
            {
                DChunk chunk = chunks[i];
                DChunkObjectData objectData = chunk.GetObjectData();
                Vector3 localPosition = objectData.GetTransform().localPosition;

                DChunkPhysicsData physicsData = chunk.GetPhysicsData();
                float volume = physicsData.GetVolume();

                chunkDescs[i] = new NvBlastChunkDesc()
                {
                    c0 = localPosition.x,
                    c1 = localPosition.y,
                    c2 = localPosition.z,
                    volume = volume,
                    flags = 1u,
                    userData = 0,
                    parentChunkIndex = uint.MaxValue
                };
            }

            return chunkDescs;
        }

        /// <summary>
        /// Each candidate j &gt; i becomes a bond only if TryBond finds touching surfaces; the bond
        /// holds indices i and j and contact data measured on chunk i's triangles. Candidates list
        /// only later chunks, so each pair yields at most one bond.
        /// </summary>
        private static NvBlastBondDesc[] GenerateBondDescs(DChunk[] chunks)
        {
            IList<int>[] possibleBonds = GeneratePossibleBonds(chunks);
            List<NvBlastBondDesc> bondDescs = new List<NvBlastBondDesc>();

            for (int i = 0, length = chunks.Length; i < length; i++)
            {
                IList<int> bonds = possibleBonds[i];
                int bondsLength = bonds.Count;
                DChunk chunk0 = chunks[i];

                for (int j = 0; j < bondsLength; j++)
                {
                    int cn = bonds[j];
                    DChunk chunk1 = chunks[cn];

                    if (!TryBond(chunk0, chunk1, out Vector3 contactPoint, out Vector3 normal, out float area))
                    {
                        continue;
                    }

                    NvBlastBondDesc bondDesc = new NvBlastBondDesc()
                    {
                        chunk0 = (uint) i,
                        chunk1 = (uint) cn,

                        bond = new NvBlastBond()
                        {
                            area = area,

                            c0 = contactPoint.x,
                            c1 = contactPoint.y,
                            c2 = contactPoint.z,

                            n0 = normal.x,
                            n1 = normal.y,
                            n2 = normal.z,
                        }
                    };

                    bondDescs.Add(bondDesc);
                }
            }

            return bondDescs.ToArray();
        }

        /// <summary>
        /// Compares every A triangle with every B triangle in world space. A pair matches when all
        /// three B vertices lie within COLLISION_OFFSET_EPS of A's plane and the triangles overlap
        /// in it; then the A triangle's area, centroid and normal are accumulated and the B scan
        /// stops, so each A triangle counts at most once.
        /// </summary>
        private static bool TryBond(DChunk aChunk, DChunk bChunk, out Vector3 contactPoint, out Vector3 normal, out float area)
        {
            DChunkObjectData aObjectData = aChunk.GetObjectData();
            Mesh aMesh = aObjectData.GetFilter().sharedMesh;
            int[] aTriangles = aMesh.triangles;
            Vector3[] aVertices = aMesh.vertices;
            Transform aTr = aObjectData.GetTransform();
            int triLength = aTriangles.Length;

            DChunkObjectData bObjectData = bChunk.GetObjectData();
            Mesh bMesh = bObjectData.GetFilter().sharedMesh;
            int[] bTriangles = bMesh.triangles;
            Vector3[] bVertices = bMesh.vertices;
            Transform bTr = bObjectData.GetTransform();

            float areaSum = 0;
            Vector3 pointSum = Vector3.zero;
            int count = 0;
            Vector3 normalSum = Vector3.zero;

            bool ins = false;

            for (int i = 0; i < triLength; i += 3)
            {
                int a0 = aTriangles[i];
                int a1 = aTriangles[i + 1];
                int a2 = aTriangles[i + 2];

                Vector3 va0 = aTr.TransformPoint(aVertices[a0]);
                Vector3 va1 = aTr.TransformPoint(aVertices[a1]);
                Vector3 va2 = aTr.TransformPoint(aVertices[a2]);

                Vector3 aNormal = CalcNormal(va0, va1, va2);

                for (int j = 0, t = bTriangles.Length; j < t; j += 3)
                {
                    int index = j;
                    int b0 = bTriangles[index];
                    int b1 = bTriangles[index + 1];
                    int b2 = bTriangles[index + 2];

                    Vector3 vb0 = bTr.TransformPoint(bVertices[b0]);
                    Vector3 vb1 = bTr.TransformPoint(bVertices[b1]);
                    Vector3 vb2 = bTr.TransformPoint(bVertices[b2]);

                    // As va0, va1 and va2 all lie in A's plane, each value is the matching B
                    // vertex's distance from that plane.
                    float aM0 = GetMagnitudeByAxie(va0, vb0, aNormal);
                    float aM1 = GetMagnitudeByAxie(va1, vb1, aNormal);
                    float aM2 = GetMagnitudeByAxie(va2, vb2, aNormal);

                    if (aM0 < 0 || aM0 > COLLISION_OFFSET_EPS ||
                        aM1 < 0 || aM1 > COLLISION_OFFSET_EPS ||
                        aM2 < 0 || aM2 > COLLISION_OFFSET_EPS ||
                        !TriangleVsTriangle(va0, va1, va2, vb0, vb1, vb2))
                    {
                        continue;
                    }

                    areaSum += CalcArea(va0, va1, va2);
                    pointSum += CalcAverage(va0, va1, va2);
                    normalSum += aNormal;

                    count++;
                    ins = true;

                    break;
                }
            }

            // E.g. two matches with centroids (0,0,0) and (1,0,0), normals (0,1,0) and areas 0.5
            // each give contact (0.5,0,0), normal (0,1,0), area 1. With no match count is 0, so
            // callers must ignore the outputs when false is returned, as GenerateBondDescs does.
            contactPoint = pointSum / count;
            area = areaSum;
            normal = (normalSum / count).normalized;

            return ins;
        }

        /// <summary>
        /// Absolute length of b - a along axie, its distance in that direction when axie is unit
        /// length.
        /// </summary>
        private static float GetMagnitudeByAxie(Vector3 a, Vector3 b, Vector3 axie)
        {
            return Mathf.Abs(Vector3.Dot(axie, b - a));
        }

        /// <summary>
        /// Lists, for each chunk i, every later chunk j whose collider overlaps it, so each pair is
        /// tested once (n·(n-1)/2 tests). Every list is allocated, and the last chunk's is always
        /// empty.
        /// </summary>
        private static IList<int>[] GeneratePossibleBonds(DChunk[] chunks)
        {
            int length = chunks.Length;
            List<int>[] bonds = new List<int>[length];

            for (int i = 0; i < length; i++)
            {
                DChunk chunk = chunks[i];
                bonds[i] = new List<int>();

                for (int j = i + 1; j < length; j++)
                {
                    DChunk chunkNext = chunks[j];
                    Transform aTr = chunk.GetObjectData().GetTransform();
                    Transform bTr = chunkNext.GetObjectData().GetTransform();
                    Collider aCollider = chunk.GetObjectData().GetCollider().Collider;
                    Collider bCollider = chunkNext.GetObjectData().GetCollider().Collider;

                    if (CheckCollision(aTr, bTr, aCollider, bCollider))
                    {
                        bonds[i].Add(j);
                    }
                }
            }

            return bonds;
        }
    }
}
