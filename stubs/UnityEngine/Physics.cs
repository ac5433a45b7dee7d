// Part of the stand-in for the Unity engine: physics as plain geometry (ray casts against box and sphere
// colliders, trigger and collision enters from overlaps), Rigidbody values, Physics2D (hits nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return m_GameObject.GetComponentInParent<Rigidbody>(); } }

        internal bool IsActive { get { return !m_Destroyed && enabled && m_GameObject.IsLive; } }

        // World-space shape: a box (center, half extents) or a sphere (center, radius).
        internal virtual bool GetBox(out Vector3 center, out Vector3 half)
        {
            center = transform.position;
            half = Vector3.zero;
            return true;
        }

        internal virtual bool GetSphere(out Vector3 center, out float radius)
        {
            center = transform.position;
            radius = 0f;
            return false;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetBox(out Vector3 c, out Vector3 half)
        {
            Transform t = transform;
            c = t.TransformPoint(center);
            Vector3 s = t.lossyScale;
            // The box stays axis-aligned, with rotation ignored and only the lossy scale sizing
            // it, while Unity's box collider turns with its transform.
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool GetBox(out Vector3 c, out Vector3 half)
        {
            c = Vector3.zero;
            half = Vector3.zero;
            return false;
        }

        internal override bool GetSphere(out Vector3 c, out float r)
        {
            Transform t = transform;
            c = t.TransformPoint(center);
            Vector3 s = t.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }
    }

    /// <summary>
    /// This stub only holds these values; Unity moves the body by velocity, drag and gravity on
    /// each physics step.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        static HashSet<long> s_Overlaps = new HashSet<long>();

        internal static void Reset() { s_Overlaps = new HashSet<long>(); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -1); }

        /// <summary>
        /// layerMask is ignored, so every active collider can be hit; Unity skips colliders whose
        /// layer is not in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit h in Cast(ray, maxDistance))
            {
                if (!found || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity); }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// Here too the layer mask is dropped.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance); }

        static List<RaycastHit> Cast(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            foreach (Collider c in EngineHost.s_Colliders.ToArray())
            {
                if (!c.IsActive) continue;
                float dist;
                Vector3 normal;
                if (c.GetSphere(out Vector3 sc, out float r))
                {
                    if (!RaySphere(o, d, sc, r, out dist)) continue;
                    normal = (o + d * dist - sc).normalized;
                }
                else if (c.GetBox(out Vector3 bc, out Vector3 half))
                {
                    if (!RayBox(o, d, bc - half, bc + half, out dist)) continue;
                    // The normal is the reversed ray direction, not the normal of the face that
                    // was hit, which is what Unity reports.
                    normal = -d;
                }
                else continue;
                if (dist > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = dist, point = o + d * dist, normal = normal });
            }
            return hits;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float dist)
        {
            dist = 0f;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            // As in the engine, a ray starting inside a collider does not hit it.
            if (cc < 0f) return false;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            dist = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            return true;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            dist = 0f;
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return false;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float inv = 1f / d[i];
                float t1 = (min[i] - o[i]) * inv, t2 = (max[i] - o[i]) * inv;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        static bool Overlap(Collider a, Collider b)
        {
            bool sa = a.GetSphere(out Vector3 ca, out float ra), sb = b.GetSphere(out Vector3 cb, out float rb);
            Vector3 ha = Vector3.zero, hb = Vector3.zero;
            if (!sa) a.GetBox(out ca, out ha);
            if (!sb) b.GetBox(out cb, out hb);
            if (sa && sb) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (!sa && !sb) return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
            Vector3 sc = sa ? ca : cb, bc = sa ? cb : ca, h = sa ? hb : ha;
            float r = sa ? ra : rb;
            Vector3 closest = new Vector3(Mathf.Clamp(sc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(sc.y, bc.y - h.y, bc.y + h.y), Mathf.Clamp(sc.z, bc.z - h.z, bc.z + h.z));
            return (closest - sc).sqrMagnitude <= r * r;
        }

        // After Update: trigger and collision enters for pairs that began to overlap this frame.
        internal static void Simulate()
        {
            List<Collider> active = new List<Collider>();
            List<Collider> moving = new List<Collider>();
            foreach (Collider c in EngineHost.s_Colliders)
            {
                if (!c.IsActive) continue;
                active.Add(c);
                if (c.attachedRigidbody != null) moving.Add(c);
            }
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> began = new List<Collider[]>();
            foreach (Collider a in moving)
            {
                foreach (Collider b in active)
                {
                    if (a.m_GameObject == b.m_GameObject) continue;
                    int ia = a.m_InstanceID, ib = b.m_InstanceID;
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    if (now.Contains(key) || !Overlap(a, b)) continue;
                    now.Add(key);
                    if (!s_Overlaps.Contains(key)) began.Add(new[] { a, b });
                }
            }
            // Only enter messages come from this step; Unity also sends stay and exit messages for
            // triggers and collisions.
            s_Overlaps = now;
            foreach (Collider[] pair in began)
            {
                Collider a = pair[0], b = pair[1];
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.m_GameObject, t => t.OnTriggerEnter, b);
                    Send(b.m_GameObject, t => t.OnTriggerEnter, a);
                }
                else
                {
                    // Only the collider is filled in, so relativeVelocity stays zero, unlike
                    // Unity, which reports the bodies' relative velocity.
                    Send(a.m_GameObject, t => t.OnCollisionEnter, new Collision { collider = b });
                    Send(b.m_GameObject, t => t.OnCollisionEnter, new Collision { collider = a });
                }
            }
        }

        static void Send(GameObject go, Func<MessageTable, MessageTable.Message> pick, object arg)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) EngineHost.Call(mb, pick(mb.Messages), arg);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Always returns an empty hit, which converts to false; Unity casts against the 2D
        /// colliders in the scene.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }
    }
}
