// Stand-in for part of Unity's scripting API: physics (colliders, trigger events, raycasts, Rigidbody, FixedJoint); no solver.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.zero;

        /// <summary>
        /// Every collider is treated as an axis-aligned box built from its position and lossy
        /// scale. Rotation is ignored, and spheres and capsules become boxes. Unity tests the
        /// exact, rotated shapes.
        /// </summary>
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            Vector3 c = transform.position + Vector3.Scale(LocalCenter, transform.lossyScale);
            Vector3 half = Vector3.Scale(LocalSize, s) * 0.5f;
            min = c - half;
            max = c + half;
        }

        internal Rigidbody Body => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    // A sphere of radius 0.5, the default, at the object's origin.
    public class SphereCollider : Collider
    {
        internal override Vector3 LocalSize => Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        // Upright, of the default radius 0.5.
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(1f, Math.Max(height, 1f), 1f);
    }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody body = collider.Body;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        static readonly List<(Collider a, Collider b)> pairs = new List<(Collider a, Collider b)>();

        /// <summary>
        /// Gravity is fixed here and has no setter, whereas Unity lets Physics.gravity be set.
        /// </summary>
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        static Collider[] Live() { return Engine.Components<Collider>().Where(c => c.enabled).ToArray(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-6f) return false;
            Vector3 d = direction / len;
            float best = float.PositiveInfinity;
            foreach (Collider c in Live())
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (Slab(origin, d, min, max, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) { enter = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            enter = near;
            return near <= far && near >= 0f;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.WorldBox(out Vector3 amin, out Vector3 amax);
            b.WorldBox(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        static bool SameBody(Collider a, Collider b)
        {
            if (ReferenceEquals(a.gameObject, b.gameObject)) return true;
            Rigidbody ra = a.Body;
            return ra != null && ReferenceEquals(ra, b.Body);
        }

        static void Send(Collider to, string method, Collider other)
        {
            if (to.gameObject != null && to.gameObject.activeInHierarchy) Engine.SendMessage(to.gameObject, method, other);
        }

        internal static void StepTriggers()
        {
            Collider[] cols = Live();
            var now = new List<(Collider a, Collider b)>();
            // Any overlapping pair that includes a trigger gets trigger events here, even if
            // neither object has a Rigidbody. Unity only sends these events when one of them has a
            // Rigidbody.
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && !SameBody(cols[i], cols[j]) && Overlap(cols[i], cols[j]))
                        now.Add((cols[i], cols[j]));

            bool Has(List<(Collider a, Collider b)> list, (Collider a, Collider b) p) =>
                list.Any(q => (ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b)) || (ReferenceEquals(q.a, p.b) && ReferenceEquals(q.b, p.a)));

            var old = pairs.ToArray();
            pairs.Clear();
            pairs.AddRange(now);
            foreach (var p in old)
                if (!Has(now, p))
                {
                    Send(p.a, "OnTriggerExit", p.b);
                    Send(p.b, "OnTriggerExit", p.a);
                }
            var before = old.ToList();
            foreach (var p in now)
            {
                if (p.a == null || p.b == null || !p.a.enabled || !p.b.enabled) continue;
                string method = Has(before, p) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.a, method, p.b);
                Send(p.b, method, p.a);
            }
        }

        internal static void ResetState()
        {
            pairs.Clear();
        }
    }
}
