// Stand-in for UnityEngine.Physics and its components: Rigidbody motion, trigger and collision messages from
// overlaps, raycasts, layers. Every collider shape is taken as a box turned with its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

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
                if (p.Key.isKinematic) continue;
                float bottom = float.MaxValue;
                foreach (var c in p.Value) if (!c.isTrigger) bottom = Mathf.Min(bottom, c.box.min.y);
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
            bool aFree = a.body != null && !a.body.isKinematic, bFree = b.body != null && !b.body.isKinematic;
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
                if (Alive(a) && Alive(b)) Engine.Send(a.gameObject, "OnCollision" + phase, t => ab = ab ?? MakeCollision(a, b));
                if (Alive(a) && Alive(b)) Engine.Send(b.gameObject, "OnCollision" + phase, t => ba = ba ?? MakeCollision(b, a));
            }
        }
        static void SendTrigger(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            var rb = self.attachedRigidbody;
            Engine.Send(self.gameObject, message, other, true);
            if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed) Engine.Send(rb.gameObject, message, other, true);
        }
        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds a = self.bounds, b = other.bounds;
            var point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2;
            var rbSelf = self.attachedRigidbody; var rbOther = other.attachedRigidbody;
            var v = (rbSelf != null ? rbSelf.velocity : Vector3.zero) - (rbOther != null ? rbOther.velocity : Vector3.zero);
            var normal = (a.center - b.center).normalized;
            return new Collision
            {
                collider = other, rigidbody = rbOther, relativeVelocity = v,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } }
            };
        }

        // Raycasts: solid (non-trigger) enabled colliders on active objects, by their turned boxes.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits.OrderBy(h => h.distance).First() : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray, out _, maxDistance, layerMask, q);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            bool triggers = q == QueryTriggerInteraction.Collide;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) continue;
                if (c.OrientedBox.IntersectRay(ray, out float d, out Vector3 normal) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = normal });
            }
            return hits.ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (q != QueryTriggerInteraction.Ignore || !c.isTrigger)
                && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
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
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f;
        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
        internal override Bounds LocalBounds
        {
            get { var s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2); return new Bounds(center, s); }
        }
    }
    public class CharacterController : Collider
    {
        public Vector3 center; public float radius = 0.5f, height = 2;
        Vector3 moveVelocity; float fallSpeed;
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get { return moveVelocity; } }
        internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2)); } }

        // Speed in units per second along the ground; gravity is added, as the engine's SimpleMove does.
        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed + Physics.gravity.y * Time.deltaTime;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            transform.position += motion;
            var bottom = bounds.min.y;
            isGrounded = bottom <= 0.001f;
            if (bottom < 0) transform.position += new Vector3(0, -bottom, 0);
            if (Time.deltaTime > 0) moveVelocity = (transform.position - start) / Time.deltaTime;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { if (value) constraints |= RigidbodyConstraints.FreezeRotation; else constraints &= ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0) velocity *= Mathf.Clamp01(1 - drag * dt);
            if (angularDrag > 0) angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct Bounds
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 size { get { return e * 2; } set { e = value * 0.5f; } }
        public Vector3 extents { get { return e; } set { e = value; } }
        public Vector3 min { get { return c - e; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return c + e; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
        public bool Intersects(Bounds b) { return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z; }
        public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }

        // Slab test; a ray starting inside the box does not hit it (as with the engine's colliders).
        internal bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-9f) { if (o[k] < lo[k] || o[k] > hi[k]) return false; continue; }
                float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = k; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            distance = tmin;
            normal[axis] = d[axis] > 0 ? -1 : 1;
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
        public bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            var rel = ray.origin - center;
            var o = new Vector3(Vector3.Dot(rel, x), Vector3.Dot(rel, y), Vector3.Dot(rel, z));
            var dir = new Vector3(Vector3.Dot(ray.direction, x), Vector3.Dot(ray.direction, y), Vector3.Dot(ray.direction, z));
            var local = new Bounds(Vector3.zero, half * 2);
            if (!local.IntersectRay(new Ray(o, dir), out distance, out Vector3 n)) return false;
            normal = x * n.x + y * n.y + z * n.z;
            return true;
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
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
