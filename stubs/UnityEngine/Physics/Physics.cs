// Stand-in for UnityEngine.Physics: scene queries over the colliders' world bounds (boxes aligned to the world axes), with layer masks and the trigger setting,
// hits nearest first; each fixed step, trigger enter/stay/exit messages for overlapping bounds. Nothing is simulated: no forces, gravity or solid contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private const float MAX_DISTANCE = float.PositiveInfinity;
        private const int DEFAULT_RAYCAST_LAYERS = -5;
        private const int ALL_LAYERS = -1;

        // The trigger pairs that touched at the last fixed step.
        private static readonly HashSet<(Collider, Collider)> s_Contacts = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = MAX_DISTANCE,
            int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        /// <summary>
        /// Hits come sorted nearest first here, whereas Unity gives RaycastAll results in no set
        /// order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = MAX_DISTANCE,
            int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        /// <summary>
        /// A collider that the sphere already touches at the origin is hit at distance 0 here,
        /// whereas Unity's SphereCast does not report colliders that the sphere overlaps at the
        /// start.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = MAX_DISTANCE, int layerMask = DEFAULT_RAYCAST_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = MAX_DISTANCE,
            int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = MAX_DISTANCE,
            int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        /// <summary>
        /// The colliders come sorted nearest first here, whereas Unity does not order OverlapSphere
        /// results.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ALL_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(new Bounds(position, Vector3.zero), radius, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ALL_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Overlap(new Bounds(position, Vector3.zero), radius, layerMask, queryTriggerInteraction), results);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return OverlapBox(center, halfExtents, Quaternion.identity);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = ALL_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(new Bounds(center, RotatedSize(halfExtents * 2f, orientation)), 0f, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = ALL_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Overlap(new Bounds(center, RotatedSize(halfExtents * 2f, orientation)), 0f, mask, queryTriggerInteraction), results);
        }

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = ALL_LAYERS,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var colliders = new List<Collider>();
            foreach (RaycastHit hit in Cast(point0, point1 - point0, radius, (point1 - point0).magnitude, layerMask, queryTriggerInteraction))
            {
                colliders.Add(hit.collider);
            }
            return Fill(point0 == point1 ? Overlap(new Bounds(point0, Vector3.zero), radius, layerMask, queryTriggerInteraction) : colliders, results);
        }

        /// <summary>
        /// Does nothing here, whereas Unity makes the two colliders stop colliding with each other.
        /// Since nothing is recorded, FixedStep still sends this pair trigger messages.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }

        /// <summary>
        /// Always reports no overlap here, with a zero direction and distance, whereas Unity
        /// returns true for overlapping colliders and gives the direction and distance that
        /// separate them.
        /// </summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB,
            Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = default;
            distance = 0f;
            return false;
        }

        // The world size of a box of the size turned by the rotation: the box aligned to the world axes that holds it.
        internal static Vector3 RotatedSize(Vector3 size, Quaternion rotation)
        {
            Vector3 x = rotation * new Vector3(size.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, size.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, size.z);
            return new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
        }

        private static bool Accepts(Collider collider, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            if (!collider.IsLive || (layerMask & (1 << collider.gameObject.layer)) == 0)
            {
                return false;
            }
            return !collider.isTrigger || queryTriggerInteraction == QueryTriggerInteraction.Collide
                || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        }

        // The colliders whose bounds come within the distance of the box, nearest first.
        private static List<Collider> Overlap(Bounds box, float distance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var found = new List<(float, Collider)>();
            foreach (Collider collider in AllColliders())
            {
                if (!Accepts(collider, layerMask, queryTriggerInteraction))
                {
                    continue;
                }
                Bounds bounds = collider.bounds;
                Vector3 gap = Vector3.Max(Vector3.zero, Vector3.Max(bounds.min - box.max, box.min - bounds.max));
                if (gap.sqrMagnitude <= distance * distance)
                {
                    found.Add(((bounds.ClosestPoint(box.center) - box.center).sqrMagnitude, collider));
                }
            }
            found.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            return found.ConvertAll(f => f.Item2);
        }

        // A sphere of the radius (a ray when 0) swept along the direction: each collider it touches within maxDistance, nearest first. A ray that starts
        // inside a collider does not hit it; a sphere that starts touching one hits it at distance 0.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = new List<RaycastHit>();
            direction = direction.normalized;
            if (direction == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider collider in AllColliders())
            {
                if (!Accepts(collider, layerMask, queryTriggerInteraction))
                {
                    continue;
                }
                Bounds bounds = collider.bounds;
                if (radius <= 0f && bounds.Contains(origin))
                {
                    continue;
                }
                var swept = new Bounds(bounds.center, bounds.size + Vector3.one * (2f * radius));
                if (!Enter(swept, origin, direction, out float distance, out Vector3 normal) || distance > maxDistance)
                {
                    continue;
                }
                Vector3 at = origin + direction * distance;
                hits.Add(new RaycastHit { collider = collider, distance = distance, normal = normal, point = radius > 0f ? bounds.ClosestPoint(at) : at });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test: the distance at which the ray enters the box (0 when it starts inside) and the normal of the face it crosses.
        private static bool Enter(Bounds box, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            distance = 0f;
            normal = -direction;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < lo[axis] || origin[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t0 = (lo[axis] - origin[axis]) / direction[axis];
                float t1 = (hi[axis] - origin[axis]) / direction[axis];
                if (Mathf.Min(t0, t1) > distance)
                {
                    distance = Mathf.Min(t0, t1);
                    normal = Vector3.zero;
                    normal[axis] = direction[axis] > 0f ? -1f : 1f;
                }
                far = Mathf.Min(far, Mathf.Max(t0, t1));
            }
            return distance <= far;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// When the buffer is shorter than the list, the nearest entries are kept and the rest are
        /// dropped. Unity's NonAlloc queries promise no order, so which results fit the buffer
        /// there does not depend on distance.
        /// </summary>
        private static int Fill<T>(List<T> found, T[] results)
        {
            int count = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        private static Collider[] AllColliders()
        {
            Collider.s_All.RemoveAll(c => c.m_Destroyed);
            return Collider.s_All.ToArray();
        }

        // The fixed step's trigger contacts: a pair of colliders touch when their bounds overlap, one is a trigger, and one belongs to a rigidbody or is a
        // character controller. Both objects (and a rigidbody's own object) get OnTriggerEnter when a pair starts touching, OnTriggerStay each step after,
        // OnTriggerExit when they part. A pair whose collider is disabled, deactivated or destroyed is dropped with no message, as Unity does.
        internal static void FixedStep()
        {
            var live = new List<(Collider collider, Bounds bounds, Object body)>();
            foreach (Collider collider in AllColliders())
            {
                if (collider.IsLive)
                {
                    live.Add((collider, collider.bounds, collider is CharacterController ? collider : collider.attachedRigidbody));
                }
            }
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, b) = (live[i], live[j]);
                    if ((a.collider.isTrigger || b.collider.isTrigger) && (a.body != null || b.body != null) && (a.body == null || a.body != b.body)
                        && a.collider.gameObject != b.collider.gameObject && a.bounds.Intersects(b.bounds))
                    {
                        touching.Add((a.collider, b.collider));
                    }
                }
            }
            var parted = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) pair in s_Contacts)
            {
                if (!touching.Contains(pair) && !touching.Contains((pair.b, pair.a)))
                {
                    parted.Add(pair);
                }
            }
            var stays = new List<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) pair in touching)
            {
                (s_Contacts.Contains(pair) || s_Contacts.Contains((pair.b, pair.a)) ? stays : enters).Add(pair);
            }
            s_Contacts.Clear();
            s_Contacts.UnionWith(touching);
            foreach ((Collider a, Collider b) in parted)
            {
                if (a.IsLive && b.IsLive)
                {
                    Send(a, b, "OnTriggerExit");
                }
            }
            foreach ((Collider a, Collider b) in enters)
            {
                Send(a, b, "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in stays)
            {
                Send(a, b, "OnTriggerStay");
            }
        }

        private static void Send(Collider a, Collider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                if (!self.IsLive || !other.IsLive)
                {
                    continue;
                }
                ScriptRunner.SendTriggerMessage(self.gameObject, message, other);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject)
                {
                    ScriptRunner.SendTriggerMessage(body.gameObject, message, other);
                }
            }
        }
    }
}
