// Stand-in for Unity's physics: Ray, RaycastHit, Bounds, colliders (axis-aligned boxes; a mesh's triangles for raycasts), raycasts, triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

        // Slab test; distance along the ray to the entry point (0 when the origin is inside).
        public bool IntersectRay(Ray r, out float distance)
        {
            distance = 0;
            float t0 = 0, t1 = float.PositiveInfinity;
            Vector3 lo = min, hi = max;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i];
                if (Math.Abs(d) < 1e-9f) { if (o < lo[i] || o > hi[i]) return false; continue; }
                float a = (lo[i] - o) / d, b = (hi[i] - o) / d;
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return false;
            }
            distance = t0;
            return true;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        protected virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBox;
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            if (!enabled || !Intersect(ray, out float d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }

        // Distance along the ray to where it meets the collider.
        protected virtual bool Intersect(Ray ray, out float distance) => bounds.IntersectRay(ray, out distance);

        static Collider()
        {
            Engine.Ticked += Physics.CheckTriggers;
            Engine.Resetting += () => Physics.overlaps.Clear();
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBox => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        protected override Bounds LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);

        // The nearest of sharedMesh's triangles (in the collider's transform) that the ray crosses: Moller-Trumbore.
        protected override bool Intersect(Ray ray, out float distance)
        {
            distance = float.PositiveInfinity;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices.Select(transform.TransformPoint).ToArray();
            int[] t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Dot(e1, p);
                if (Math.Abs(det) < 1e-9f) continue;
                Vector3 s = ray.origin - a, q = Vector3.Cross(s, e1);
                float u = Dot(s, p) / det, w = Dot(ray.direction, q) / det, d = Dot(e2, q) / det;
                if (u >= 0 && w >= 0 && u + w <= 1 && d >= 0 && d < distance) distance = d;
            }
            return distance < float.PositiveInfinity;
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        // Every enabled collider on an active object of the scene.
        public static List<Collider> Live() =>
            Engine.Roots.Where(r => r != null && r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<Collider>())
                .Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy).Distinct().ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);

        /// <summary>
        /// A box that contains the ray's origin is hit here at distance 0; Unity's Physics.Raycast
        /// does not detect colliders that the ray starts inside.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            bool any = false;
            foreach (var c in Live())
                if (c.Raycast(ray, out var h, maxDistance) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
            return any;
        }

        internal static void CheckTriggers()
        {
            var live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A pair with a trigger is tested here even when neither object has a
                    // Rigidbody; Unity sends trigger messages only when at least one of the two
                    // has one.
                    if ((a.isTrigger || b.isTrigger) && !Related(a.transform, b.transform) && !Related(b.transform, a.transform)
                        && a.bounds.Intersects(new Bounds(b.bounds.center, b.bounds.size - Vector3.one * 2e-4f)))
                        now.Add(overlaps.Contains((b, a)) ? (b, a) : (a, b));
                }
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay each step
            // while a pair stays overlapped.
            foreach (var p in now.Where(p => !overlaps.Contains(p)).ToList()) Send(p, "OnTriggerEnter");
            foreach (var p in overlaps.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit");
            overlaps = now;
        }

        // Colliders of one object or of an object and its descendants form one body (no triggers between them).
        static bool Related(Transform t, Transform anc)
        {
            for (; t != null; t = t.parent) if (t == anc) return true;
            return false;
        }

        static void Send((Collider a, Collider b) p, string msg)
        {
            if (p.a != null && p.b != null) p.a.gameObject.SendMessage(msg, p.b, SendMessageOptions.DontRequireReceiver);
            if (p.a != null && p.b != null) p.b.gameObject.SendMessage(msg, p.a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
