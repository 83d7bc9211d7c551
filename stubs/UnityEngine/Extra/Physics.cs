// Stand-in for Unity's Physics queries (no physics engine here): ray and sphere casts against the
// world bounds of the active, enabled colliders, filtered by layer mask and sorted by distance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// None of these casts set it, so it reads zero; Unity fills it only for hits on a
        /// MeshCollider, from the mesh's UVs.
        /// </summary>
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public void Encapsulate(Vector3 p)
        {
            Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p);
            center = (a + b) * 0.5f; extents = (b - a) * 0.5f;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
    }

    public struct LayerMask
    {
        // Stand-in only: the project's layer table (index -> name); tests may change it.
        public static string[] layerNames = DefaultNames();
        static string[] DefaultNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            n[8] = "UIModel"; n[9] = "Popup";
            return n;
        }

        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { LayerMask m; m.m_Mask = mask; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (layerNames[i] != null && layerNames[i] == layerName) return i;
            return -1;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Physics() { FrameLoop.resetting += ignored.Clear; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, false), out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        /// <summary>
        /// Hits come nearest first here, as from SphereCastAll too; Unity gives the results of its
        /// "All" casts in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, false).ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return SphereCast(ray, radius, out h, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(ray, radius, maxDistance, layerMask, false), out hitInfo);
        }
        // Like Unity, the "All" form also reports colliders overlapping the start sphere (distance 0, point zero).
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), radius, maxDistance, layerMask, true).ToArray();
        }

        /// <summary>
        /// Tests the centre's distance to the nearest point of each collider's world box, so a
        /// rotated or mesh collider can count where Unity, testing the real shape, would not.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (Collider c in Live(layerMask))
            {
                Bounds b = c.bounds;
                Vector3 q = Vector3.Max(b.min, Vector3.Min(b.max, position));
                if ((q - position).sqrMagnitude <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        // The pair is remembered (GetIgnoreCollision); nothing collides here anyway.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            var key = Key(collider1, collider2);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        /// <summary>
        /// Each collider is tested as its world box grown by radius along every axis, so a sphere
        /// cast meets box corners as square and a rotated or mesh collider as its enclosing box,
        /// and may hit where Unity, testing the real shape, would miss.
        /// </summary>
        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, bool keepStartOverlaps)
        {
            var hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            if (d == Vector3.zero) return hits;
            foreach (Collider c in Live(layerMask))
            {
                float t; Vector3 n;
                Bounds b = c.bounds; Vector3 r = new Vector3(radius, radius, radius);
                bool hit = RayBox(o, d, b.min - r, b.max + r, out t, out n);
                if (!hit || t > maxDistance) continue;
                if (t < 0f)
                {
                    // The cast starts inside the shape: Unity's single casts and ray casts skip it.
                    if (!keepStartOverlaps) continue;
                    hits.Add(new RaycastHit { collider = c, distance = 0f, point = Vector3.zero, normal = -d });
                    continue;
                }
                Vector3 centre = o + d * t;
                hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = centre - n * radius });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test. t is the entry distance (negative when the origin is inside); n the entry face normal.
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
        {
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            n = Vector3.zero; t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = min[i], hi = max[i];
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tNear) { tNear = t1; n = Vector3.zero; n[i] = sign; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar || tFar < 0f) return false;
            }
            t = tNear;
            if (t < 0f) n = -d;
            return true;
        }
    }
}
