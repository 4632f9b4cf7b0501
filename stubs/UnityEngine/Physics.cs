// Stands in for the Unity engine's physics: rigidbodies move by their velocity (with gravity), sphere/capsule/box
// colliders report OnTriggerEnter/OnCollisionEnter when they start to overlap, and Physics.RaycastAll.
// No contact response: bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves non-kinematic rigidbodies by velocity and gravity in Step, then tests every pair of
    /// live colliders that a rigidbody moves and that do not share that body. Pairs are keyed by
    /// collider ids, so an enter message fires only on the first step two colliders overlap.
    /// Non-box shapes are reduced to a segment with a radius.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Stored but never applied by Step, unlike Unity, where angular velocity turns the body.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Sets the position at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public class Collision
    {
        internal Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public abstract class Collider : Component
    {
        static int ids;
        [NonSerialized] internal readonly int id = ++ids;
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !destroyed && go != null && !go.isAsset && go.activeInHierarchy;
        internal abstract void Shape(out Vector3 a, out Vector3 b, out float r);
        internal static float MaxAbs(float x, float y) => Math.Max(Math.Abs(x), Math.Abs(y));
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            a = b = transform.TransformPoint(center);
            r = radius * MaxAbs(MaxAbs(s.x, s.y), s.z);
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? Math.Abs(s.x) : direction == 2 ? Math.Abs(s.z) : Math.Abs(s.y);
            r = radius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float half = Math.Max(height * along / 2 - r, 0);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
            a = c - d; b = c + d;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal Vector3 HalfExtents { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x) * size.x, Math.Abs(s.y) * size.y, Math.Abs(s.z) * size.z) / 2; } }
        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            // the box's bounding sphere; overlaps with boxes are tested on the box itself
            a = b = transform.TransformPoint(center);
            r = HalfExtents.magnitude;
        }
        internal Vector3 Closest(Vector3 p)
        {
            Quaternion rot = transform.rotation;
            Vector3 c = transform.TransformPoint(center), h = HalfExtents;
            Vector3 l = Quaternion.Inverse(rot) * (p - c);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return c + rot * l;
        }
    }

    public static class Physics
    {
        internal static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static List<Collider> Colliders() => Host.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        internal static void Step(float dt)
        {
            foreach (GameObject g in Host.objects.ToList())
            {
                Rigidbody rb = g.activeInHierarchy ? g.GetComponent<Rigidbody>() : null;
                if (rb == null || rb.isKinematic) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                RigidbodyConstraints k = rb.constraints;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.velocity = v;
                rb.transform.position += v * dt;
            }

            List<Collider> all = Colliders();
            var now = new HashSet<(int, int)>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (!Overlap(a, b)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    if (!touching.Contains(key)) enter.Add((a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            // Only enter messages are sent; Unity also sends the Stay and Exit messages.
            foreach (var (a, b) in enter)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Notify(a, b, trigger);
                Notify(b, a, trigger);
            }
        }

        static void Notify(Collider self, Collider other, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject g in targets)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.awoken || mb.destroyed) continue;
                    if (trigger) Host.Send(mb, "OnTriggerEnter", other);
                    else Host.Send(mb, "OnCollisionEnter", new Collision { collider = other });
                }
        }

        static bool Overlap(Collider a, Collider b)
        {
            // Two boxes are tested by their world-aligned bounding boxes, which are looser than
            // Unity's exact test for rotated boxes.
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                var (aLo, aHi) = Corners(ba);
                var (bLo, bHi) = Corners(bb);
                return aLo.x <= bHi.x && bLo.x <= aHi.x && aLo.y <= bHi.y && bLo.y <= aHi.y && aLo.z <= bHi.z && bLo.z <= aHi.z;
            }
            if (b is BoxCollider) (a, b) = (b, a);
            b.Shape(out Vector3 b0, out Vector3 b1, out float br);
            if (a is BoxCollider box)
            {
                for (int i = 0; i <= 10; i++)
                {
                    Vector3 p = Vector3.Lerp(b0, b1, i / 10f);
                    if ((box.Closest(p) - p).sqrMagnitude <= br * br) return true;
                }
                return false;
            }
            a.Shape(out Vector3 a0, out Vector3 a1, out float ar);
            return SegmentDistance(a0, a1, b0, b1, out _, out _) <= ar + br;
        }

        static (Vector3, Vector3) Corners(BoxCollider b)
        {
            Vector3 c = b.transform.TransformPoint(b.center), h = b.HalfExtents;
            Quaternion r = b.transform.rotation;
            Vector3 lo = c, hi = c;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = c + r * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            return (lo, hi);
        }

        // Closest distance between segments p1-q1 and p2-q2 (Ericson, Real-Time Collision Detection 5.1.9).
        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out float s, out float t)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            if (a <= 1e-9f && e <= 1e-9f) { s = t = 0; return r.magnitude; }
            if (a <= 1e-9f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-9f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-9f ? Mathf.Clamp01((b * f - c * e) / den) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            var hits = new List<RaycastHit>();
            Vector3 end = origin + dir * maxDistance;
            foreach (Collider c in Colliders())
            {
                float dist;
                if (c is BoxCollider box)
                {
                    dist = -1;
                    for (int i = 0; i <= 200; i++)
                    {
                        Vector3 p = origin + dir * (maxDistance * i / 200);
                        if ((box.Closest(p) - p).sqrMagnitude < 1e-6f + (maxDistance / 200) * (maxDistance / 200) / 4) { dist = maxDistance * i / 200; break; }
                    }
                    if (dist < 0) continue;
                }
                else
                {
                    c.Shape(out Vector3 a, out Vector3 b, out float r);
                    if (SegmentDistance(origin, end, a, b, out float s, out float t) > r) continue;
                    Vector3 q = a + (b - a) * t;
                    float along = Vector3.Dot(q - origin, dir), off = (origin + dir * along - q).magnitude;
                    dist = Math.Max(0, along - MathF.Sqrt(Math.Max(0, r * r - off * off)));
                    if (dist > maxDistance) continue;
                }
                // The hit carries only the collider, and the distance found above is not kept,
                // unlike Unity, whose hits also give the distance, point and normal.
                hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }
    }
}
