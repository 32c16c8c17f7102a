// Stand-in for Unity's physics, written for this project: axis-aligned box colliders (rotation
// ignored), a plain rigidbody integrator with push-out along the axis of least overlap, trigger
// enter/exit messages and raycasts against solid boxes. Only what the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Acceleration, VelocityChange }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World-space axis-aligned box; the base collider is a point at the transform.
        internal virtual Physics.Box WorldBox()
        {
            Vector3 p = transform.position;
            return new Physics.Box(p, p);
        }

        // Not destroyed and on an active object.
        internal bool IsLive => this != null && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Physics.Box WorldBox()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            return new Physics.Box(c - h, c + h);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        // Accumulated until the next physics step.
        private Vector3 mPendingAccel;
        private Vector3 mPendingDeltaV;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Acceleration) mPendingAccel += force;
            else mPendingDeltaV += force;
        }

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        /// <summary>
        /// No gravity, drag or mass enters this step, so a body with no added force keeps its
        /// velocity; a Unity rigidbody falls under gravity by default.
        /// </summary>
        internal void Integrate(float dt)
        {
            Vector3 accel = mPendingAccel;
            Vector3 deltaV = mPendingDeltaV;
            mPendingAccel = Vector3.zero;
            mPendingDeltaV = Vector3.zero;
            velocity = velocity + deltaV + accel * dt;
            transform.position = transform.position + velocity * dt;
        }
    }

    public struct RaycastHit
    {
    }

    public struct LayerMask
    {
        /// <summary>
        /// Every name but "Default" gives -1; Unity also knows its other built-in layers, such as
        /// "Ignore Raycast" (2) and "UI" (5), and any user-defined ones.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
    }

    public static class Physics
    {
        internal struct Box
        {
            public Vector3 min, max;
            public Box(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

            public bool Overlaps(Box o) =>
                min.x < o.max.x && o.min.x < max.x &&
                min.y < o.max.y && o.min.y < max.y &&
                min.z < o.max.z && o.min.z < max.z;

            // Strictly inside, by more than a hair, so a ray starting on a face still hits it.
            public bool Contains(Vector3 p)
            {
                const float e = 1e-4f;
                return p.x > min.x + e && p.x < max.x - e &&
                       p.y > min.y + e && p.y < max.y - e &&
                       p.z > min.z + e && p.z < max.z - e;
            }
        }

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static Vector3 Axis(int axis, float amount) =>
            axis == 0 ? new Vector3(amount, 0f, 0f) : axis == 1 ? new Vector3(0f, amount, 0f) : new Vector3(0f, 0f, amount);

        private static Vector3 ZeroAxis(Vector3 v, int axis)
        {
            if (axis == 0) v.x = 0f; else if (axis == 1) v.y = 0f; else v.z = 0f;
            return v;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // hitInfo is always left at its default and never filled; Unity's Raycast sets the hit
            // point, normal, distance and collider when it returns true.
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-6f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || c.isTrigger) continue;
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                Box box = c.WorldBox();
                if (box.Contains(origin)) continue;
                if (!Slab(origin, dir, box, out float t) || t > best) continue;
                found = true;
                best = t;
            }
            return found;
        }

        // Ray against an axis-aligned box: distance of entry (0 when starting on its skin).
        private static bool Slab(Vector3 o, Vector3 d, Box b, out float tHit)
        {
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            tHit = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(b.min, i), hi = Get(b.max, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar || tFar < 0f) return false;
            }
            tHit = Math.Max(tNear, 0f);
            return true;
        }

        // Touching pairs of the last step, in either order, by reference.
        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
                (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) ||
                (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));

            public int GetHashCode((Collider, Collider) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        private static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>(new PairComparer());

        // One fixed step: called by the frame loop after FixedUpdate.
        internal static void Simulate(float dt)
        {
            List<Collider> cols = new List<Collider>();
            List<Rigidbody> owners = new List<Rigidbody>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive) continue;
                cols.Add(c);
                owners.Add(c.attachedRigidbody);
            }
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();

            // 1. integrate
            foreach (Rigidbody rb in bodies)
                if (rb != null) rb.Integrate(dt);

            // 2. push the bodies' solid colliders out of other solid colliders
            foreach (Rigidbody rb in bodies)
            {
                if (rb == null) continue;
                for (int i = 0; i < cols.Count; i++)
                {
                    if (!ReferenceEquals(owners[i], rb) || cols[i].isTrigger) continue;
                    for (int j = 0; j < cols.Count; j++)
                    {
                        if (ReferenceEquals(owners[j], rb) || cols[j].isTrigger) continue;
                        PushOut(rb, cols[i].WorldBox(), cols[j].WorldBox());
                    }
                }
            }

            // 3. triggers
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!cols[i].isTrigger && !cols[j].isTrigger) continue;
                    if (owners[i] == null && owners[j] == null) continue;
                    if (ReferenceEquals(owners[i], owners[j])) continue;
                    if (cols[i].WorldBox().Overlaps(cols[j].WorldBox())) now.Add((cols[i], cols[j]));
                }
            }
            List<(Collider, Collider)> exits = new List<(Collider, Collider)>();
            foreach (var p in sTouching)
                if (!now.Contains(p) && p.Item1.IsLive && p.Item2.IsLive) exits.Add(p);
            List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
            foreach (var p in now)
                if (!sTouching.Contains(p)) enters.Add(p);
            sTouching = now;

            // Only enter and exit messages go out; Unity also sends OnTriggerStay each step while
            // a pair overlaps, and OnCollision messages for solid contacts, none of which are sent
            // here.
            foreach (var p in exits) Notify(p.Item1, p.Item2, "OnTriggerExit");
            foreach (var p in enters) Notify(p.Item1, p.Item2, "OnTriggerEnter");
        }

        private static void PushOut(Rigidbody rb, Box a, Box b)
        {
            if (!a.Overlaps(b)) return;
            int axis = 0;
            float move = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float down = Get(a.max, i) - Get(b.min, i);   // move a toward -axis by this much
                float up = Get(b.max, i) - Get(a.min, i);     // or toward +axis by this much
                float m = down < up ? -down : up;
                if (Math.Abs(m) < Math.Abs(move)) { move = m; axis = i; }
            }
            rb.transform.position = rb.transform.position + Axis(axis, move);
            float v = Get(rb.velocity, axis);
            if (v * move < 0f) rb.velocity = ZeroAxis(rb.velocity, axis);
        }

        private static void Notify(Collider a, Collider b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        // The collider's object hears of the other collider, and so does its rigidbody's object.
        private static void Send(Collider self, Collider other, string message)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            if (go != null && go.activeInHierarchy) Host.SendMessage(go, message, other);
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                Host.SendMessage(rb.gameObject, message, other);
        }
    }
}
