// Stand-in for the Unity engine: bounds-based colliders, rigidbodies, character controller and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [NonSerialized] bool enabledValue = true;
        public bool isTrigger;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => !destroyed && enabledValue && go != null && go.hierActive;
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

        /// World bounding box of the local box, through the transform.
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Transform t = transform;
                Vector3 c = t.TransformPoint(lb.center);
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Vector3.zero;
                    axis[i] = lb.extents[i];
                    Vector3 w = t.TransformVector(axis);
                    e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
                }
                return new Bounds(c, e * 2f);
            }
        }
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public CharacterController controller;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector3 point;
    }

    /// Moves by velocity times deltaTime and reports the colliders it touches.
    public class CharacterController : Collider
    {
        public Vector3 center = new Vector3(0, 1, 0);
        public float radius = 0.5f, height = 2f;
        public bool detectCollisions = true;
        public Vector3 velocity { get; private set; }
        protected override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2, height, radius * 2));

        /// <summary>
        /// Unlike Unity, which adds gravity and returns whether the controller is grounded, this
        /// stub drops the vertical part of speed, applies no gravity and always returns true.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            speed.y = 0;
            velocity = speed;
            Move(speed * Time.deltaTime);
            return true;
        }

        void Move(Vector3 motion)
        {
            // The position changes with nothing blocking it. Unlike Unity's controller, this one
            // passes through other colliders and only reports them through
            // OnControllerColliderHit.
            transform.position += motion;
            if (!Live) return;
            Bounds b = bounds;
            foreach (Collider c in Physics.Colliders(b, ~0))
            {
                if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
                var hit = new ControllerColliderHit { collider = c, controller = this, point = c.ClosestPoint(b.center) };
                foreach (Component comp in gameObject.components.ToArray())
                    if (comp is MonoBehaviour mb && mb.isActiveAndEnabled) mb.Call("OnControllerColliderHit", hit, true);
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public float maxAngularVelocity = 7f;
        public float maxDepenetrationVelocity = 10f;
        public bool detectCollisions = true;

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += f / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
        public void AddTorque(Vector3 t)
        {
            if (isKinematic) return;
            // Torque here is divided by mass, whereas Unity divides it by the body's inertia
            // tensor.
            angularVelocity += t / mass * Time.fixedDeltaTime;
            float m = angularVelocity.magnitude;
            if (m > maxAngularVelocity) angularVelocity = angularVelocity / m * maxAngularVelocity;
        }
        public void AddExplosionForce(float force, Vector3 position, float radius) => AddExplosionForce(force, position, radius, 0f);
        /// <summary>
        /// The upwards argument is ignored in this stub, whereas Unity uses it to give the push an
        /// upward lift.
        /// </summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwards)
        {
            Vector3 d = transform.position - position;
            float dist = d.magnitude;
            if (dist > radius && radius > 0) return;
            float falloff = radius > 0 ? 1f - dist / radius : 1f;
            AddForce((dist > 1e-4f ? d / dist : Vector3.up) * force * falloff);
        }
    }

    public class Joint : Component
    {
        public bool enablePreprocessing = true;
    }
    public class CharacterJoint : Joint { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }


    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Forget(Rigidbody r) { }
        internal static void Forget(Collider c) => contacts.RemoveWhere(p => p.Item1 == (object)c || p.Item2 == (object)c);
        internal static void Reset() { contacts.Clear(); }

        struct Entry { public Collider collider; public Bounds bounds; }
        static Entry[] cache;
        static int cacheFrame = -1;

        /// Live colliders and their world boxes, taken once a frame (and after each step), as a
        /// physics scene holds them between syncs.
        static Entry[] Entries()
        {
            if (cache == null || cacheFrame != Time.frameCount)
            {
                var list = new List<Entry>();
                foreach (GameObject g in EngineRuntime.Live())
                    if (g.hierActive)
                        foreach (Component c in g.components)
                            if (c is Collider col && col.Live) list.Add(new Entry { collider = col, bounds = col.bounds });
                cache = list.ToArray();
                cacheFrame = Time.frameCount;
            }
            return cache;
        }
        internal static void Invalidate() => cache = null;

        internal static IEnumerable<Collider> Colliders(Bounds region, int mask)
        {
            foreach (Entry e in Entries())
                if (((1 << e.collider.gameObject.layer) & mask) != 0 && e.collider.Live && e.bounds.Intersects(region)) yield return e.collider;
        }

        static IEnumerable<Collider> AllLive() => Entries().Where(e => e.collider.Live).Select(e => e.collider);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Entry e in Entries())
            {
                Collider col = e.collider;
                // Triggers and character controllers are never hit here. Unity's raycasts hit
                // character controllers and, by default, triggers too.
                if (((1 << col.gameObject.layer) & layerMask) == 0 || !col.Live || col.isTrigger || col is CharacterController) continue;
                // As in Unity, a ray that starts inside a collider does not hit it.
                if (e.bounds.Contains(origin)) continue;
                if (RayBox(origin, d, e.bounds, out float t) && t <= best)
                {
                    best = t; found = true;
                    hit = new RaycastHit { collider = col, distance = t, point = origin + d * t };
                }
            }
            return found;
        }

        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) { t = 0; return false; }
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { t = 0; return false; }
            }
            t = tmin;
            return true;
        }

        static bool SphereBox(Vector3 p, float r, Bounds b) => (b.ClosestPoint(p) - p).sqrMagnitude <= r * r;

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Entries().Where(e => ((1 << e.collider.gameObject.layer) & layerMask) != 0 && e.collider.Live && SphereBox(position, radius, e.bounds)).Select(e => e.collider).ToArray();

        /// Moves the non-kinematic bodies and sends collision and trigger messages for new contacts.
        public static void Simulate(float step)
        {
            // Unlike Unity, bodies move through one another with no collision response. Only Enter
            // messages are sent, never Stay or Exit.
            foreach (GameObject g in EngineRuntime.Live())
            {
                if (!g.hierActive) continue;
                Rigidbody r = g.GetComponent<Rigidbody>();
                if (r == null || r.isKinematic) continue;
                if (r.useGravity) r.velocity += gravity * step;
                if (r.drag > 0) r.velocity *= Math.Max(0, 1 - r.drag * step);
                r.transform.position += r.velocity * step;
                if (r.angularVelocity.sqrMagnitude > 0) r.transform.Rotate(r.angularVelocity * Mathf.Rad2Deg * step, Space.World);
            }
            Invalidate();
            var movers = AllLive().Where(c => c.attachedRigidbody != null || c is CharacterController).ToArray();
            if (movers.Length == 0) { contacts.Clear(); return; }
            var all = Entries();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in movers)
            {
                Bounds ab = a.bounds;
                foreach (Entry e in all)
                {
                    Collider b = e.collider;
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)) continue;
                    if (!ab.Intersects(e.bounds)) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                }
            }
            foreach (var pair in now)
                if (!contacts.Contains(pair)) Contact(pair.Item1, pair.Item2);
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Contact(Collider a, Collider b)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger);
            Send(b, a, trigger);
        }

        static void Send(Collider self, Collider other, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            Rigidbody rb = self.attachedRigidbody;
            GameObject target = rb != null ? rb.gameObject : self.gameObject;
            object arg = trigger ? (object)other : new Collision { collider = other };
            foreach (Component comp in target.components.ToArray())
                if (comp is MonoBehaviour mb && mb.isActiveAndEnabled) mb.Call(trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg, true);
            if (target != self.gameObject)
                foreach (Component comp in self.gameObject.components.ToArray())
                    if (comp is MonoBehaviour mb && mb.isActiveAndEnabled) mb.Call(trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg, true);
        }
    }
}
