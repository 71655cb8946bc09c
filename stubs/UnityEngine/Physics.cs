// Stand-in for UnityEngine.Physics and its components: Rigidbody motion, trigger and collision messages from
// overlaps, raycasts, layers. Every collider shape is taken as a box turned with its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            contacts.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Collider col && !c.destroyed && col.enabled) list.Add(col);
            return list;
        }

        // One fixed step: bodies move, then overlaps give messages.
        internal static void Simulate(float dt)
        {
            var cols = LiveColliders();
            var parts = new Dictionary<Rigidbody, List<Collider>>();
            foreach (var c in cols)
            {
                c.body = c.attachedRigidbody;
                if (c.body == null) continue;
                if (!parts.TryGetValue(c.body, out var list)) parts[c.body] = list = new List<Collider>();
                list.Add(c);
            }
            foreach (var rb in Engine.LiveComponents().OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList()) rb.Step(dt);
            foreach (var c in cols) { c.box = c.bounds; c.obb = c.OrientedBox; }
            // The ground: nothing with a Rigidbody sinks below y = 0.
            foreach (var p in parts)
            {
                float bottom = float.MaxValue;
                foreach (var c in p.Value) if (!c.isTrigger) bottom = Mathf.Min(bottom, c.box.min.y);
                // Unity has no such built-in floor, so a body there keeps falling unless a
                // collider stops it. Here every Rigidbody's solid colliders are lifted so their
                // lowest point sits at y = 0, and velocity toward the floor is zeroed.
                if (bottom < 0 && bottom != float.MaxValue) Shift(p.Key, p.Value, new Vector3(0, -bottom, 0));
            }
            cols.Sort((a, b) => a.box.min.x.CompareTo(b.box.min.x));
            var now = new Dictionary<(Collider, Collider), bool>();
            const float skin = 0.01f;
            for (int i = 0; i < cols.Count; i++)
            {
                var a = cols[i];
                for (int j = i + 1; j < cols.Count && cols[j].box.min.x <= a.box.max.x + skin; j++)
                {
                    var b = cols[j];
                    bool aMoves = a.body != null || a is CharacterController, bMoves = b.body != null || b is CharacterController;
                    if (!aMoves && !bMoves) continue;
                    if (a.body != null && a.body == b.body) continue;
                    if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!Touch(a.box, b.box, skin) || !a.obb.Overlaps(b.obb, skin)) continue;
                    // A CharacterController with no Rigidbody that touches a static solid collider
                    // gets OnCollision messages here. Unity sends those messages only when a
                    // Rigidbody is involved, and reports controller hits through
                    // OnControllerColliderHit.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger) Separate(a, b, parts);
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now[key] = trigger;
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var p in now) Report(p.Key.Item1, p.Key.Item2, p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in before)
                if (!now.ContainsKey(p.Key) && Alive(p.Key.Item1) && Alive(p.Key.Item2)) Report(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
        }

        static void Shift(Rigidbody rb, List<Collider> cols, Vector3 shift)
        {
            rb.transform.position += shift;
            var v = rb.velocity;
            for (int k = 0; k < 3; k++) if (v[k] * shift[k] < 0) v[k] = 0;
            rb.velocity = v;
            foreach (var c in cols) { var bx = c.box; bx.center += shift; c.box = bx; c.obb.center += shift; }
        }

        static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }
        static bool Touch(Bounds a, Bounds b, float skin)
        {
            return a.min.x <= b.max.x + skin && a.max.x >= b.min.x - skin && a.min.y <= b.max.y + skin && a.max.y >= b.min.y - skin
                && a.min.z <= b.max.z + skin && a.max.z >= b.min.z - skin;
        }

        // A moving body is pushed out of a solid collider that does not move, along the shallowest axis.
        static void Separate(Collider a, Collider b, Dictionary<Rigidbody, List<Collider>> parts)
        {
            bool aFree = a.body != null, bFree = b.body != null;
            // Nothing is pushed apart when both colliders have a Rigidbody, or when neither has
            // one. Two bodies therefore overlap freely while still getting collision messages,
            // whereas Unity's solver also separates two bodies.
            if (aFree == bFree) return;
            var mover = aFree ? a : b; var other = aFree ? b : a;
            Bounds m = mover.box, o = other.box;
            float best = float.MaxValue; int axis = -1; float push = 0;
            for (int k = 0; k < 3; k++)
            {
                float up = o.max[k] - m.min[k], down = m.max[k] - o.min[k];
                if (up <= 0 || down <= 0) return;
                if (up < best) { best = up; axis = k; push = up; }
                if (down < best) { best = down; axis = k; push = -down; }
            }
            var shift = Vector3.zero; shift[axis] = push;
            Shift(mover.body, parts[mover.body], shift);
        }

        static void Report(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                SendTrigger(a, b, "OnTrigger" + phase);
                SendTrigger(b, a, "OnTrigger" + phase);
            }
            else
            {
                Collision ab = null, ba = null;
                if (Alive(a) && Alive(b)) Engine.Send(a.gameObject, "OnCollision" + phase, t => ab = ab ?? new Collision { collider = b });
                if (Alive(a) && Alive(b)) Engine.Send(b.gameObject, "OnCollision" + phase, t => ba = ba ?? new Collision { collider = a });
            }
        }
        static void SendTrigger(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            var rb = self.attachedRigidbody;
            Engine.Send(self.gameObject, message, other, true);
            if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed) Engine.Send(rb.gameObject, message, other, true);
        }

        // Raycasts: solid (non-trigger) enabled colliders on active objects, by their turned boxes.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits.OrderBy(h => h.distance).First() : default(RaycastHit);
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in LiveColliders())
            {
                // Trigger colliders are always skipped here. Unity's raycasts hit triggers by
                // default, because Physics.queriesHitTriggers starts as true.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger) continue;
                if (c.OrientedBox.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            return hits.ToArray();
        }
    }

    public class Collider : Component
    {
        bool enabledFlag = true;
        public bool isTrigger;
        internal Bounds box;
        internal Obb obb;
        internal Rigidbody body;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        internal override bool IsEnabled { get { return enabledFlag; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        // World axis-aligned box around the local shape turned and scaled like the object.
        public Bounds bounds
        {
            get
            {
                var lb = LocalBounds; var t = transform;
                var e = Vector3.Scale(lb.extents, t.lossyScale);
                var r = t.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(t.TransformPoint(lb.center), ext * 2);
            }
        }
        internal Obb OrientedBox
        {
            get
            {
                var lb = LocalBounds; var t = transform; var r = t.rotation; var s = t.lossyScale;
                return new Obb
                {
                    center = t.TransformPoint(lb.center), x = r * Vector3.right, y = r * Vector3.up, z = r * Vector3.forward,
                    half = new Vector3(Mathf.Abs(lb.extents.x * s.x), Mathf.Abs(lb.extents.y * s.y), Mathf.Abs(lb.extents.z * s.z))
                };
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// The box is always centred on the object's origin because this stub has no center field,
        /// unlike Unity's SphereCollider. Its radius is also scaled on each axis on its own, while
        /// Unity scales a sphere by the largest axis of the scale.
        /// </summary>
        internal override Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one * radius * 2); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f, height = 2;
        internal override Bounds LocalBounds
        {
            get { var s = Vector3.one * radius * 2; s.y = Mathf.Max(height, radius * 2); return new Bounds(center, s); }
        }
    }
    public class CharacterController : Collider
    {
        public Vector3 center;
        float fallSpeed;
        public bool isGrounded { get; private set; }
        // The engine's default capsule: radius 0.5, height 2.
        internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(1, 2, 1)); } }

        // Speed in units per second along the ground; gravity is added, as the engine's SimpleMove does.
        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed + Physics.gravity.y * Time.deltaTime;
            // Other colliders do not block this move, and the only ground is y = 0, which is also
            // the only place isGrounded becomes true. Unity's CharacterController sweeps against
            // colliders and is grounded on any of them.
            transform.position += new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime;
            var bottom = bounds.min.y;
            isGrounded = bottom <= 0.001f;
            if (bottom < 0) transform.position += new Vector3(0, -bottom, 0);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;

        internal void Step(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct Bounds
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 extents { get { return e; } }
        public Vector3 min { get { return c - e; } }
        public Vector3 max { get { return c + e; } }

        // Slab test; a ray starting inside the box does not hit it (as with the engine's colliders).
        internal bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-9f) { if (o[k] < lo[k] || o[k] > hi[k]) return false; continue; }
                float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            distance = tmin;
            return true;
        }
        public override string ToString() { return "Center: " + c + ", Extents: " + e; }
    }

    // A collider's box turned with its object: centre, unit axes and half sizes (separating-axis overlap test).
    internal struct Obb
    {
        public Vector3 center, x, y, z, half;
        Vector3 Axis(int i) { return i == 0 ? x : i == 1 ? y : z; }

        public bool Overlaps(Obb b, float skin)
        {
            var R = new float[3, 3]; var AbsR = new float[3, 3];
            var d = b.center - center;
            var t = new Vector3(Vector3.Dot(d, x), Vector3.Dot(d, y), Vector3.Dot(d, z));
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) { R[i, j] = Vector3.Dot(Axis(i), b.Axis(j)); AbsR[i, j] = Math.Abs(R[i, j]) + 1e-6f; }
            for (int i = 0; i < 3; i++)
                if (Math.Abs(t[i]) > half[i] + b.half[0] * AbsR[i, 0] + b.half[1] * AbsR[i, 1] + b.half[2] * AbsR[i, 2] + skin) return false;
            for (int j = 0; j < 3; j++)
                if (Math.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > half[0] * AbsR[0, j] + half[1] * AbsR[1, j] + half[2] * AbsR[2, j] + b.half[j] + skin) return false;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    int i1 = (i + 1) % 3, i2 = (i + 2) % 3, j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    float ra = half[i1] * AbsR[i2, j] + half[i2] * AbsR[i1, j], rb = b.half[j1] * AbsR[i, j2] + b.half[j2] * AbsR[i, j1];
                    if (Math.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb + skin) return false;
                }
            return true;
        }

        // Slab test in the box's own frame; a ray starting inside does not hit it.
        public bool IntersectRay(Ray ray, out float distance)
        {
            var rel = ray.origin - center;
            var o = new Vector3(Vector3.Dot(rel, x), Vector3.Dot(rel, y), Vector3.Dot(rel, z));
            var dir = new Vector3(Vector3.Dot(ray.direction, x), Vector3.Dot(ray.direction, y), Vector3.Dot(ray.direction, z));
            var local = new Bounds(Vector3.zero, half * 2);
            return local.IntersectRay(new Ray(o, dir), out distance);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Obstacles"; names[9] = "SpiritWorld"; names[10] = "Faction1"; names[11] = "Faction2"; names[12] = "Snowball"; names[13] = "Terrain";
            names[14] = "Faction1_Feelers"; names[15] = "Faction2_Feelers"; names[16] = "Faction1_Snowballs"; names[17] = "Faction2_Snowballs";
        }
        int mask;
        public int value { get { return mask; } }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}
