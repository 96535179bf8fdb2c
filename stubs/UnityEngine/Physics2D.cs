// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Box and capsule colliders are
// boxes (the bounding box of their corners), circles are circles; dynamic bodies integrate velocity
// and gravity and are pushed out of solid colliders; each step sends the trigger and collision
// messages as Unity's does. Written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    [Serializable]
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        internal bool Accepts(Collider2D c) =>
            (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0);
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts;
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D GetContact(int index) => m_Contacts[index];
    }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public bool simulated = true;
        public bool freezeRotation;
        [NonSerialized] internal Vector2 m_Force;
        [NonSerialized] internal Vector2? m_MoveTarget;

        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }

        /// <summary>
        /// Setting the position writes the transform at once in this stub, unlike Unity, which
        /// moves the body and updates the transform at the next physics step.
        /// </summary>
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        public void MovePosition(Vector2 target) { m_MoveTarget = target; }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / Math.Max(mass, 1e-4f);
            else m_Force += force;
        }
        /// <summary>
        /// Torque is applied at once as if it were an impulse, and it is divided by mass, unlike
        /// Unity, which applies the default force-mode torque over the step and divides it by the
        /// body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque) { if (m_BodyType == RigidbodyType2D.Dynamic) angularVelocity += torque / Math.Max(mass, 1e-4f); }

        internal IEnumerable<Collider2D> Colliders =>
            gameObject.GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);

        /// <summary>World bounding box.</summary>
        public Bounds bounds
        {
            get
            {
                Box b = WorldBox();
                return new Bounds(new Vector3(b.center.x, b.center.y, transform.position.z), new Vector3(b.half.x * 2f, b.half.y * 2f, 0f));
            }
        }

        internal bool IsCircle => this is CircleCollider2D;
        internal abstract Vector2 LocalSize { get; }
        internal virtual float WorldRadius => 0f;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);

        internal Box WorldBox()
        {
            if (IsCircle) { float r = WorldRadius; return new Box(WorldCenter, new Vector2(r, r)); }
            Vector2 h = LocalSize * 0.5f;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y) })
            {
                Vector2 p = transform.TransformPoint(offset + corner);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            return new Box((min + max) * 0.5f, (max - min) * 0.5f);
        }

        internal bool Usable => isActiveAndEnabled && !Engine.IsPrefab(gameObject);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    internal struct Box
    {
        public Vector2 center, half;
        public Box(Vector2 center, Vector2 half) { this.center = center; this.half = half; }
        public Vector2 min => center - half;
        public Vector2 max => center + half;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        [NonSerialized] internal Rigidbody2D m_ConfiguredFor;
    }

    /// <summary>
    /// This hinge only pins its anchor to the connected anchor by moving body positions in
    /// SolveJoints, unlike Unity's HingeJoint2D, which also constrains rotation and offers motors
    /// and limits.
    /// </summary>
    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        const float ContactOffset = 0.01f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool autoSimulation = true;
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        public static bool callbacksOnDisable = true;

        static readonly Dictionary<(Collider2D, Collider2D), bool> s_Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static Physics2D()
        {
            Engine.OnReset += () =>
            {
                gravity = new Vector2(0f, -9.81f);
                autoSimulation = true;
                queriesHitTriggers = true;
                queriesStartInColliders = true;
                s_Contacts.Clear();
            };
        }

        static Collider2D[] Colliders() => Engine.ActiveComponents<Collider2D>().Where(c => c.Usable).ToArray();

        // ---- queries ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) =>
            Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, c => InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger)).FirstOrDefault();
        /// <summary>
        /// The minDepth and maxDepth arguments are ignored in this stub, unlike Unity, which skips
        /// colliders whose Z lies outside that range.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) =>
            Raycast(origin, direction, distance, layerMask);

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            int n = 0;
            foreach (RaycastHit2D hit in Cast(origin, Vector2.zero, direction, distance, c => contactFilter.Accepts(c)))
            {
                if (n >= results.Length) break;
                results[n++] = hit;
            }
            return n;
        }

        /// <summary>
        /// The angle argument is ignored, so the query box is always axis-aligned, unlike Unity,
        /// which rotates the box by that angle before testing overlap.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var box = new Box(point, size * 0.5f);
            return Colliders().Where(c => InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger) && Overlap(box, c, 0f)).ToArray();
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Sweeps a box of half extents 'half' (a ray when zero) and returns the hits nearest first.</summary>
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, Func<Collider2D, bool> accept)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                if (!accept(c)) continue;
                float t;
                Vector2 normal;
                if (c.IsCircle && half == Vector2.zero) { if (!RayCircle(origin, dir, c.WorldCenter, c.WorldRadius, out t, out normal)) continue; }
                else
                {
                    Box b = c.WorldBox();
                    if (!RayBox(origin, dir, new Box(b.center, b.half + half), out t, out normal)) continue;
                }
                if (t > distance) continue;
                if (t == 0f && !queriesStartInColliders) continue;
                Vector2 at = origin + dir * t;
                Vector2 point = half == Vector2.zero ? at : at - Vector2.Scale(normal, half);
                hits.Add(new RaycastHit2D { collider = c, distance = t, point = point, normal = normal, centroid = at, fraction = float.IsInfinity(distance) ? 0f : t / distance });
            }
            return hits.OrderBy(h => h.distance);
        }

        static bool RayBox(Vector2 o, Vector2 d, Box b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            Vector2 min = b.min, max = b.max;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true; // starts inside
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 nmin = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = o[axis], da = d[axis], lo = min[axis], hi = max[axis];
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                Vector2 n = axis == 0 ? new Vector2(-1f, 0f) : new Vector2(0f, -1f);
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; n = -n; }
                if (t1 > tmin) { tmin = t1; nmin = n; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0f) return false;
            t = tmin;
            normal = nmin;
            return true;
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            Vector2 m = o - c;
            if (m.sqrMagnitude <= r * r) return true;
            float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            normal = (o + d * t - c).normalized;
            return true;
        }

        static bool Overlap(Box box, Collider2D c, float tolerance)
        {
            if (c.IsCircle)
            {
                Vector2 center = c.WorldCenter;
                Vector2 closest = Vector2.Max(box.min, Vector2.Min(box.max, center));
                float r = c.WorldRadius + tolerance;
                return (closest - center).sqrMagnitude < r * r;
            }
            Box b = c.WorldBox();
            return Math.Abs(box.center.x - b.center.x) < box.half.x + b.half.x + tolerance &&
                   Math.Abs(box.center.y - b.center.y) < box.half.y + b.half.y + tolerance;
        }

        internal static bool Overlap(Collider2D a, Collider2D b, float tolerance)
        {
            if (a.IsCircle && b.IsCircle)
            {
                float r = a.WorldRadius + b.WorldRadius + tolerance;
                return (a.WorldCenter - b.WorldCenter).sqrMagnitude < r * r;
            }
            return a.IsCircle ? Overlap(b.WorldBox(), a, tolerance) : Overlap(a.WorldBox(), b, tolerance);
        }

        /// <summary>The smallest move of 'a' out of 'b' (zero when they do not overlap).</summary>
        static Vector2 Separation(Collider2D a, Collider2D b)
        {
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = a.WorldCenter - b.WorldCenter;
                float pen = a.WorldRadius + b.WorldRadius - d.magnitude;
                return pen > 0f ? (d.sqrMagnitude > 1e-12f ? d.normalized : Vector2.up) * pen : Vector2.zero;
            }
            Box ba = a.WorldBox(), bb = b.WorldBox();
            float px = ba.half.x + bb.half.x - Math.Abs(ba.center.x - bb.center.x);
            float py = ba.half.y + bb.half.y - Math.Abs(ba.center.y - bb.center.y);
            if (px <= 0f || py <= 0f) return Vector2.zero;
            if (px < py) return new Vector2(ba.center.x < bb.center.x ? -px : px, 0f);
            return new Vector2(0f, ba.center.y < bb.center.y ? -py : py);
        }

        // ---- simulation ----

        /// <summary>Only when autoSimulation is off, as Unity's (which otherwise does nothing).</summary>
        public static bool Simulate(float step)
        {
            if (autoSimulation) return false;
            Step(step);
            return true;
        }

        internal static void Step(float dt)
        {
            Rigidbody2D[] bodies = Engine.ActiveComponents<Rigidbody2D>().Where(b => b.simulated && !Engine.IsPrefab(b.gameObject)).ToArray();
            var before = bodies.ToDictionary(b => b, b => b.position);
            foreach (Rigidbody2D b in bodies)
            {
                if (b.m_MoveTarget.HasValue) { b.position = b.m_MoveTarget.Value; b.m_MoveTarget = null; }
                if (b.bodyType == RigidbodyType2D.Dynamic && dt > 0f)
                {
                    b.velocity += (gravity * b.gravityScale + b.m_Force / Math.Max(b.mass, 1e-4f)) * dt;
                    if (b.drag > 0f) b.velocity *= 1f / (1f + dt * b.drag);
                    b.position += b.velocity * dt;
                    if (!b.freezeRotation && b.angularVelocity != 0f) b.rotation += b.angularVelocity * dt;
                }
                else if (b.bodyType == RigidbodyType2D.Kinematic && dt > 0f)
                {
                    b.position += b.velocity * dt;
                }
                b.m_Force = Vector2.zero;
            }
            SolveJoints(dt, before);
            Collider2D[] colliders = Colliders();
            foreach (Rigidbody2D b in bodies.Where(b => b.bodyType == RigidbodyType2D.Dynamic))
                foreach (Collider2D own in b.Colliders.Where(c => c.Usable && !c.isTrigger))
                    foreach (Collider2D other in colliders)
                    {
                        if (other.isTrigger || other.attachedRigidbody == b) continue;
                        // Mass plays no part in resolving an overlap. The dynamic body is moved by
                        // the full separation and loses only the velocity component pointing into
                        // the contact. There is no friction or bounce, unlike Unity, which shares
                        // the correction between bodies and applies physics materials.
                        Vector2 push = Separation(own, other);
                        if (push == Vector2.zero) continue;
                        b.position += push;
                        Vector2 n = push.normalized;
                        float into = Vector2.Dot(b.velocity, n);
                        if (into < 0f) b.velocity -= n * into;
                    }
            SendContactMessages(colliders);
        }

        static void SolveJoints(float dt, Dictionary<Rigidbody2D, Vector2> before)
        {
            AnchoredJoint2D[] joints = Engine.ActiveComponents<AnchoredJoint2D>().Where(j => !Engine.IsPrefab(j.gameObject)).ToArray();
            if (joints.Length == 0) return;
            foreach (AnchoredJoint2D j in joints)
                if (j.autoConfigureConnectedAnchor && j.m_ConfiguredFor != j.connectedBody)
                {
                    Vector2 world = j.transform.TransformPoint(j.anchor);
                    j.connectedAnchor = j.connectedBody != null ? (Vector2)j.connectedBody.transform.InverseTransformPoint(world) : world;
                    j.m_ConfiguredFor = j.connectedBody;
                }
            for (int iteration = 0; iteration < 10; iteration++)
                foreach (AnchoredJoint2D j in joints)
                {
                    Rigidbody2D a = j.attachedRigidbody, b = j.connectedBody;
                    if (a == null) continue;
                    Vector2 pa = j.transform.TransformPoint(j.anchor);
                    Vector2 pb = b != null ? (Vector2)b.transform.TransformPoint(j.connectedAnchor) : j.connectedAnchor;
                    Vector2 gap = pb - pa;
                    bool moveA = a.bodyType == RigidbodyType2D.Dynamic, moveB = b != null && b.bodyType == RigidbodyType2D.Dynamic;
                    if (moveA && moveB) { a.position += gap * 0.5f; b.position -= gap * 0.5f; }
                    else if (moveA) a.position += gap;
                    else if (moveB) b.position -= gap;
                }
            if (dt > 0f)
                foreach (var pair in before)
                    if (pair.Key.bodyType == RigidbodyType2D.Dynamic && joints.Any(j => j.attachedRigidbody == pair.Key || j.connectedBody == pair.Key))
                        pair.Key.velocity = (pair.Key.position - pair.Value) / dt;
        }

        static void SendContactMessages(Collider2D[] colliders)
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Length; i++)
                for (int k = i + 1; k < colliders.Length; k++)
                {
                    Collider2D a = colliders[i], b = colliders[k];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Any pair where at least one collider has a rigidbody gets collision messages
                    // here, even kinematic against kinematic or static, unlike Unity, which by
                    // default sends no collision callbacks for those pairs.
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Overlap(a, b, trigger ? 0f : ContactOffset)) continue;
                    now[(a, b)] = trigger;
                }
            foreach (var pair in now)
            {
                bool stay = s_Contacts.ContainsKey(pair.Key);
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (var pair in s_Contacts.ToArray())
            {
                if (now.ContainsKey(pair.Key)) continue;
                Collider2D a = pair.Key.Item1, b = pair.Key.Item2;
                if (!Object.IsNull(a) && !Object.IsNull(b) && (callbacksOnDisable || (a.isActiveAndEnabled && b.isActiveAndEnabled)))
                    Notify(a, b, pair.Value, "Exit");
            }
            s_Contacts.Clear();
            foreach (var pair in now) s_Contacts[pair.Key] = pair.Value;
        }

        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase + "2D", b);
                Deliver(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Deliver(a, "OnCollision" + phase + "2D", Collision(a, b));
            Deliver(b, "OnCollision" + phase + "2D", Collision(b, a));
        }

        /// <summary>To the collider's object and, when it differs, its rigidbody's object.</summary>
        static void Deliver(Collider2D target, string message, object arg)
        {
            if (Object.IsNull(target)) return;
            target.gameObject.SendMessage(message, arg);
            Rigidbody2D body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) body.gameObject.SendMessage(message, arg);
        }

        /// <summary>
        /// Exactly one contact is built, at the middle of the overlap of the two bounding boxes,
        /// with an axis-aligned normal. Unity instead computes up to several contact points from
        /// the real shapes.
        /// </summary>
        static Collision2D Collision(Collider2D self, Collider2D other)
        {
            Box a = self.WorldBox(), b = other.WorldBox();
            Vector2 min = Vector2.Max(a.min, b.min), max = Vector2.Min(a.max, b.max);
            Vector2 point = (min + max) * 0.5f;
            Vector2 d = a.center - b.center;
            Vector2 normal = Math.Abs(d.x) * (b.half.y + a.half.y) > Math.Abs(d.y) * (b.half.x + a.half.x)
                ? new Vector2(Math.Sign(d.x), 0f) : new Vector2(0f, Math.Sign(d.y));
            Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision2D
            {
                collider = other,
                otherCollider = self,
                relativeVelocity = (ro != null ? ro.velocity : Vector2.zero) - (rs != null ? rs.velocity : Vector2.zero),
                m_Contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
            };
        }
    }

    // ---- 3D: only the rigidbody that the marbles use (no 3D colliders in the project) ----

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        /// <summary>
        /// Drag is never read by Physics.Step in this stub, unlike Unity, which slows the body by
        /// it each step.
        /// </summary>
        public float drag;
        [NonSerialized] internal Vector3 m_Force;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / Math.Max(mass, 1e-4f); break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: m_Force += force * Math.Max(mass, 1e-4f); break;
                default: m_Force += force; break;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static Physics() { Engine.OnReset += () => gravity = new Vector3(0f, -9.81f, 0f); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody b in Engine.ActiveComponents<Rigidbody>())
            {
                if (b.isKinematic || Engine.IsPrefab(b.gameObject)) continue;
                b.velocity += ((b.useGravity ? gravity : Vector3.zero) + b.m_Force / Math.Max(b.mass, 1e-4f)) * dt;
                b.m_Force = Vector3.zero;
                b.transform.position += b.velocity * dt;
                if (b.angularVelocity != Vector3.zero)
                    b.transform.rotation = Quaternion.AngleAxis(b.angularVelocity.magnitude * dt * Mathf.Rad2Deg, b.angularVelocity) * b.transform.rotation;
            }
        }
    }
}
