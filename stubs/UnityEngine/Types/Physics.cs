// Stand-in for the Unity engine's API: rigidbodies, colliders and physics queries; nothing simulates, queries test the colliders' current shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }

    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool fixedAngle { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        /// <summary>
        /// Velocity changes at once, by force/mass for Impulse or by force/mass times
        /// Time.fixedDeltaTime for Force, and nothing else such as gravity, drag or collisions ever
        /// acts on it. Unity instead queues the force for the next physics step. Kinematic bodies
        /// and a mass of zero or less are ignored.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic || mass <= 0f) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    // ---- 3D colliders ----
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
        internal virtual bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit) { hit = default; return false; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var o = transform.InverseTransformPoint(ray.origin);
            var d = transform.InverseTransformDirection(ray.direction);
            var s = transform.lossyScale;
            d = new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
            var lr = new Ray(o, d);
            if (!new Bounds(center, size).IntersectRay(lr, out float lt)) return false;
            var wp = transform.TransformPoint(lr.GetPoint(lt));
            float dist = Vector3.Distance(ray.origin, wp);
            if (dist > maxDistance) return false;
            hit = new RaycastHit { m_Collider = this, m_Distance = dist };
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var c = transform.TransformPoint(center); float r = WorldRadius;
            var oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (disc < 0) return false;
            // A ray that starts inside the sphere (q <= 0) counts as a hit at distance 0 in this
            // stub, while Unity's Physics.Raycast does not detect colliders whose inside the ray
            // starts in.
            float t = -b - MathF.Sqrt(disc); if (t < 0) t = q <= 0 ? 0 : -b + MathF.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            hit = new RaycastHit { m_Collider = this, m_Distance = t };
            return true;
        }
    }

    /// <summary>
    /// Empty in this stub: it keeps the base RaycastLocal, which always returns false, so
    /// Physics.Raycast and RaycastAll never hit a capsule, unlike Unity.
    /// </summary>
    public sealed class CapsuleCollider : Collider { }

    public struct RaycastHit
    {
        internal Collider m_Collider; internal float m_Distance;
        public Collider collider => m_Collider;
        public float distance { get => m_Distance; set => m_Distance = value; }
    }

    public sealed class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers { get; set; } = true;

        static bool InMask(Component c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var l = new List<RaycastHit>();
            foreach (var o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.Live || !InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                if (c.RaycastLocal(ray, maxDistance, out var h)) l.Add(h);
            }
            return l.ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default; bool any = false;
            foreach (var h in RaycastAll(ray, maxDistance, layerMask)) if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
            return any;
        }
    }

    // ---- 2D colliders ----
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
        // World-space outline (convex) or circle; null outline = not queryable.
        internal virtual Vector2[] WorldPolygon() => null;
        internal virtual bool WorldCircle(out Vector2 c, out float r) { c = default; r = 0; return false; }
        public Bounds bounds
        {
            get
            {
                if (WorldCircle(out var c, out var r)) return new Bounds(c, new Vector3(2 * r, 2 * r, 0));
                var p = WorldPolygon();
                if (p == null || p.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(p[0], Vector3.zero); foreach (var v in p) b.Encapsulate(v); return b;
            }
        }
        public bool OverlapPoint(Vector2 point) => Geo2D.Overlaps(this, new[] { point }, Vector2.zero, 0f);
        internal Vector2 W(Vector2 local) => transform.TransformPoint(local);
        internal float MaxScale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2[] WorldPolygon() { var h = size * 0.5f; return new[] { W(offset + new Vector2(-h.x, -h.y)), W(offset + new Vector2(h.x, -h.y)), W(offset + new Vector2(h.x, h.y)), W(offset + new Vector2(-h.x, h.y)) }; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool WorldCircle(out Vector2 c, out float r) { c = W(offset); r = radius * MaxScale; return true; }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_paths = new List<Vector2[]> { new Vector2[0] };
        public int pathCount { get => m_paths.Count; set { while (m_paths.Count < value) m_paths.Add(new Vector2[0]); if (m_paths.Count > value) m_paths.RemoveRange(value, m_paths.Count - value); } }
        public Vector2[] GetPath(int index) => (Vector2[])m_paths[index].Clone();
        public void SetPath(int index, Vector2[] points) => m_paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        /// <summary>
        /// Every path is merged into one convex hull, so a concave or multi-path polygon is queried
        /// as its hull here, unlike Unity, which tests the actual shape.
        /// </summary>
        internal override Vector2[] WorldPolygon() { var l = new List<Vector2>(); foreach (var p in m_paths) foreach (var v in p) l.Add(W(offset + v)); return Geo2D.Hull(l); }
    }

    /// <summary>
    /// There is no WorldPolygon or WorldCircle override here, so Physics2D.OverlapCircleAll and
    /// BoxCastAll never return edge colliders, unlike Unity, which tests their segments. Their
    /// bounds also collapse to the transform position.
    /// </summary>
    public sealed class EdgeCollider2D : Collider2D
    {
        Vector2[] m_points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get => (Vector2[])m_points.Clone(); set => m_points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
    }

    public class Joint2D : Behaviour { }

    public struct ContactPoint2D
    {
        internal Vector2 m_Point; internal Collider2D m_Collider, m_OtherCollider;
        public Vector2 point => m_Point;
        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
    }

    public class Collision2D
    {
        internal Collider2D m_Collider; internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        public bool enabled { get; set; } = true;
        public Collider2D collider => m_Collider;
        public ContactPoint2D[] contacts => m_Contacts;
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider; internal float m_Distance;
        public Collider2D collider => m_Collider;
        public float distance { get => m_Distance; set => m_Distance = value; }
    }

    public sealed class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider2D> All(int mask)
        {
            foreach (var o in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                var c = (Collider2D)o;
                if (c.Live && (mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || queriesHitTriggers)) yield return c;
            }
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var l = new List<Collider2D>();
            foreach (var c in All(layerMask)) if (Geo2D.Overlaps(c, null, point, radius)) l.Add(c);
            return l.ToArray();
        }

        // The box swept along direction: the convex hull of the box at its start and end.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance) => BoxCastAll(origin, size, angle, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            if (float.IsInfinity(distance)) distance = 1e6f;
            var rot = Quaternion.Euler(0, 0, angle); var h = size * 0.5f;
            var pts = new List<Vector2>();
            foreach (var c in new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) })
            {
                Vector2 p = origin + (Vector2)(rot * c);
                pts.Add(p); pts.Add(p + dir * distance);
            }
            var sweep = Geo2D.Hull(pts);
            var l = new List<RaycastHit2D>();
            foreach (var c in All(layerMask))
            {
                if (!Geo2D.Overlaps(c, sweep, Vector2.zero, 0f)) continue;
                // Each hit's distance is the collider's bounds center projected onto the cast
                // direction, floored at 0, not how far the box travelled before first contact as
                // in Unity. Above, an infinite distance is cut to 1e6 to build the sweep.
                Vector2 at = c.bounds.center;
                float d = Math.Max(0f, Vector2.Dot(at - origin, dir));
                l.Add(new RaycastHit2D { m_Collider = c, m_Distance = d });
            }
            l.Sort((a, b) => a.distance.CompareTo(b.distance));
            return l.ToArray();
        }
    }

    internal static class Geo2D
    {
        static float Cross(Vector2 o, Vector2 a, Vector2 b) => (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
        public static Vector2[] Hull(List<Vector2> pts)
        {
            var p = new List<Vector2>(pts); p.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            if (p.Count < 3) return p.ToArray();
            var h = new Vector2[2 * p.Count]; int k = 0;
            for (int i = 0; i < p.Count; i++) { while (k >= 2 && Cross(h[k - 2], h[k - 1], p[i]) <= 0) k--; h[k++] = p[i]; }
            for (int i = p.Count - 2, t = k + 1; i >= 0; i--) { while (k >= t && Cross(h[k - 2], h[k - 1], p[i]) <= 0) k--; h[k++] = p[i]; }
            Array.Resize(ref h, Math.Max(1, k - 1)); return h;
        }
        static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p) { var ab = b - a; float l = ab.sqrMagnitude; float t = l > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / l) : 0; return a + ab * t; }
        static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x) inside = !inside;
            return inside;
        }
        static bool CirclePoly(Vector2 c, float r, Vector2[] poly)
        {
            if (poly.Length == 0) return false;
            if (poly.Length >= 3 && Inside(poly, c)) return true;
            for (int i = 0; i < poly.Length; i++) if ((ClosestOnSegment(poly[i], poly[(i + 1) % poly.Length], c) - c).sqrMagnitude <= r * r) return true;
            return false;
        }
        static bool PolyPoly(Vector2[] a, Vector2[] b)
        {
            foreach (var poly in new[] { a, b })
                for (int i = 0; i < poly.Length; i++)
                {
                    var e = poly[(i + 1) % poly.Length] - poly[i]; var n = new Vector2(-e.y, e.x);
                    if (n.sqrMagnitude == 0) continue;
                    float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
                    foreach (var v in a) { float d = Vector2.Dot(v, n); amin = Math.Min(amin, d); amax = Math.Max(amax, d); }
                    foreach (var v in b) { float d = Vector2.Dot(v, n); bmin = Math.Min(bmin, d); bmax = Math.Max(bmax, d); }
                    if (amax < bmin || bmax < amin) return false;
                }
            return true;
        }
        // collider vs (polygon query, or circle query when poly == null)
        public static bool Overlaps(Collider2D col, Vector2[] poly, Vector2 qc, float qr)
        {
            if (col.WorldCircle(out var c, out var r))
                return poly == null ? (c - qc).sqrMagnitude <= (r + qr) * (r + qr) : poly.Length == 1 ? (poly[0] - c).sqrMagnitude <= r * r : CirclePoly(c, r, poly);
            var cp = col.WorldPolygon();
            if (cp == null || cp.Length == 0) return false;
            if (poly == null) return CirclePoly(qc, qr, cp);
            if (poly.Length == 1) return cp.Length >= 3 && Inside(cp, poly[0]);
            return PolyPoly(cp, poly);
        }
    }
}
