// Stand-in for the Unity engine's physics (UnityEngine): bodies that fall and rest, sphere and box overlaps for trigger and collision messages, ray and sphere casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.parent)
                {
                    var r = t.gameObject.GetComponent<Rigidbody>();
                    if (r) return r;
                }
                return null;
            }
        }

        internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }

        // Distance along the unit direction d at which a sphere of radius r starting at o touches this; -1 when it starts inside.
        internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            Box(out var min, out var max);
            var e = Vector3.one * r;
            min -= e;
            max += e;
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            int axis = -1;
            t = -1;
            n = -d;
            if (!Slab(o.x, d.x, min.x, max.x, 0, ref t0, ref t1, ref axis) || !Slab(o.y, d.y, min.y, max.y, 1, ref t0, ref t1, ref axis)
                || !Slab(o.z, d.z, min.z, max.z, 2, ref t0, ref t1, ref axis) || t1 < 0) return false;
            if (t0 <= 0 || axis < 0) return true;
            t = t0;
            n = axis == 0 ? new Vector3(d.x > 0 ? -1 : 1, 0, 0) : axis == 1 ? new Vector3(0, d.y > 0 ? -1 : 1, 0) : new Vector3(0, 0, d.z > 0 ? -1 : 1);
            return true;
        }

        static bool Slab(float o, float d, float min, float max, int i, ref float t0, ref float t1, ref int axis)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { var s = a; a = b; b = s; }
            if (a > t0) { t0 = a; axis = i; }
            if (b < t1) t1 = b;
            return t0 <= t1;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 C { get { return transform.TransformPoint(center); } }

        internal float R
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var e = Vector3.one * R;
            min = C - e;
            max = C + e;
        }

        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            var oc = o - C;
            float rr = R + r, b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - rr * rr, disc = b * b - k;
            t = -1;
            n = -d;
            if (k <= 0) return true;
            if (disc < 0 || -b - (float)Math.Sqrt(disc) < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            n = (o + d * t - C).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            // The box stays aligned with the world axes whatever the object's rotation, so
            // overlaps, casts and resting all ignore that rotation; Unity's BoxCollider turns with
            // its transform.
            var e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            var c = transform.TransformPoint(center);
            min = c - e;
            max = c + e;
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct Ray
    {
        Vector3 d;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; d = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "TriggerCollider", "Animal", "Ground" };
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        internal static HashSet<(Collider, Collider, bool)> contacts = new HashSet<(Collider, Collider, bool)>();
        const float Eps = 1e-3f;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask, queryTriggerInteraction).Where(h => h.distance >= 0).ToList();
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Hits come back sorted nearest first here; Unity gives SphereCastAll results in no
            // set order.
            return Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction)
                .Select(h => h.distance >= 0 ? h : new RaycastHit { collider = h.collider, normal = h.normal }).ToArray();
        }

        // Hits ordered nearest first; a collider the cast starts inside has distance -1.
        static IEnumerable<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var d = direction.normalized;
            // UseGlobal counts as Collide here; Unity decides it by Physics.queriesHitTriggers.
            bool triggers = q != QueryTriggerInteraction.Ignore;
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.Live<Collider>())
                if (c.enabled && (triggers || !c.isTrigger) && ((1 << c.gameObject.layer) & layerMask) != 0
                    && c.Cast(origin, d, radius, out var t, out var n) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = origin + d * t });
            return hits.OrderBy(h => h.distance);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s && b is SphereCollider u) return (s.C - u.C).magnitude <= s.R + u.R + Eps;
            if (b is SphereCollider) { var k = a; a = b; b = k; }
            b.Box(out var min, out var max);
            if (a is SphereCollider sa) return (sa.C - Clamp(sa.C, min, max)).magnitude <= sa.R + Eps;
            a.Box(out var amin, out var amax);
            return amin.x <= max.x + Eps && amax.x >= min.x - Eps && amin.y <= max.y + Eps && amax.y >= min.y - Eps && amin.z <= max.z + Eps && amax.z >= min.z - Eps;
        }

        static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
        {
            return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
        }

        // One fixed step: move the bodies, rest them on what is below, then send the trigger and collision messages.
        internal static void Step(float dt)
        {
            var cols = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            var bodies = cols.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (var rb in Engine.Live<Rigidbody>().ToList())
            {
                if (!rb || rb.isKinematic) continue;
                var v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                var own = cols.Where(c => !c.isTrigger && bodies[c] == rb).ToList();
                var before = own.Select(c => { c.Box(out var min, out _); return min.y; }).ToList();
                rb.transform.position += v * dt;
                float lift = 0f;
                for (int i = 0; i < own.Count; i++)
                {
                    own[i].Box(out var min, out var max);
                    foreach (var o in cols)
                    {
                        if (o.isTrigger || bodies[o] == rb) continue;
                        o.Box(out var omin, out var omax);
                        if (max.x <= omin.x || min.x >= omax.x || max.z <= omin.z || min.z >= omax.z || min.y >= omax.y) continue;
                        // An overlap is only ever resolved by lifting the body onto the top of
                        // what is under it. Sideways and overhead contacts stay overlapped, and
                        // horizontal velocity meets no friction, unlike Unity's solver.
                        if (before[i] >= omax.y - 0.01f || (min.y + max.y) * 0.5f >= omax.y) lift = Math.Max(lift, omax.y - min.y);
                    }
                }
                if (lift > 0f)
                {
                    rb.transform.position += new Vector3(0f, lift, 0f);
                    if (v.y < 0f) v.y = 0f;
                }
                rb.velocity = v;
            }

            var now = new HashSet<(Collider, Collider, bool)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    // Any pair with a rigidbody on at least one side counts, kinematic or not. So
                    // a kinematic body touching a static collider gets OnCollisionEnter here,
                    // which Unity does not send.
                    if ((!ra && !rb) || ra == rb || !Overlap(a, b)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { var k = a; a = b; b = k; }
                    now.Add((a, b, a.isTrigger || b.isTrigger));
                }
            var old = contacts;
            contacts = now;
            foreach (var p in old)
                if (p.Item3 && !now.Contains(p) && Valid(p.Item1) && Valid(p.Item2))
                {
                    Tell(p.Item1, "OnTriggerExit", p.Item2);
                    Tell(p.Item2, "OnTriggerExit", p.Item1);
                }
            // Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are sent; the Stay messages
            // and OnCollisionExit that Unity also sends never arrive.
            foreach (var p in now)
                if (!old.Contains(p))
                {
                    if (p.Item3)
                    {
                        Tell(p.Item1, "OnTriggerEnter", p.Item2);
                        Tell(p.Item2, "OnTriggerEnter", p.Item1);
                    }
                    else
                    {
                        var hit1 = Hit(p.Item1, p.Item2);
                        var hit2 = Hit(p.Item2, p.Item1);
                        Tell(p.Item1, "OnCollisionEnter", hit1);
                        Tell(p.Item2, "OnCollisionEnter", hit2);
                    }
                }
        }

        static bool Valid(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static void Tell(Collider c, string message, object arg)
        {
            if (!Valid(c)) return;
            Engine.SendAll(c.gameObject, message, arg);
            var r = c.attachedRigidbody;
            if (r && r.gameObject != c.gameObject) Engine.SendAll(r.gameObject, message, arg);
        }

        // What c meets in other: the normal from the nearest point of the other's box towards c.
        static Collision Hit(Collider c, Collider other)
        {
            c.Box(out var min, out var max);
            other.Box(out var omin, out var omax);
            var centre = (min + max) * 0.5f;
            var point = Clamp(centre, omin, omax);
            var normal = centre - point;
            if (normal.sqrMagnitude < 1e-10f) normal = centre - (omin + omax) * 0.5f;
            if (normal.sqrMagnitude < 1e-10f) normal = Vector3.up;
            return new Collision
            {
                contacts = new[] { new ContactPoint { normal = normal.normalized } }
            };
        }
    }
}
