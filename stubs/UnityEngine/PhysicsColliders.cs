// Stand-in for Unity (UnityEngine): colliders as world bounds, Rigidbody and CharacterController.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public class Collider : Component
    {
        static readonly List<Collider> all = new List<Collider>();
        bool on = true;

        static Collider() { Physics.Hook(); }

        public Collider() { all.Add(this); }

        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return World(Box()); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        internal bool active { get { return this != null && on && gameObject.InScene && gameObject.activeInHierarchy; } }

        internal virtual Bounds Box() { return new Bounds(Vector3.zero, Vector3.one); }

        internal static Bounds Capsule(Vector3 center, float radius, float height, int direction)
        {
            Vector3 size = Vector3.one * radius * 2f;
            size[direction] = Mathf.Max(height, radius * 2f);
            return new Bounds(center, size);
        }

        // The world box around the eight corners of the local box.
        Bounds World(Bounds local)
        {
            Transform t = transform;
            Vector3 e = local.extents;
            var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
            return b;
        }

        internal static List<Collider> Live()
        {
            all.RemoveAll(c => c == null);
            return all.FindAll(c => c.active);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds Box() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds Box() { return new Bounds(center, Vector3.one * radius * 2f); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds Box() { return Capsule(center, radius, height, direction); }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;

        internal override Bounds Box() { return Capsule(center, radius, height, 1); }

        // Moves by motion; a non-trigger collider outside this hierarchy under the feet stops the fall and gives Below.
        public CollisionFlags Move(Vector3 motion)
        {
            // Sideways motion is never blocked and slopeLimit is never read, so Move reports only
            // None or Below, unlike Unity, which slides along walls and reports Sides and Above.
            Transform t = transform;
            Vector3 to = t.position + motion;
            CollisionFlags flags = CollisionFlags.None;
            Bounds b = bounds;
            float drop = Mathf.Max(0f, -motion.y);
            if (motion.y <= 0f && Physics.Cast(b.center + new Vector3(motion.x, 0f, motion.z), Vector3.down, 0f, b.extents.y + drop + 0.01f, ~0, false, t, out RaycastHit hit))
            {
                to.y = Mathf.Max(to.y, t.position.y + hit.point.y - b.min.y);
                flags = CollisionFlags.Below;
                t.position = to;
                SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = hit.collider, point = hit.point, normal = hit.normal }, SendMessageOptions.DontRequireReceiver);
                return flags;
            }
            t.position = to;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> all = new List<Rigidbody>();
        Vector3 force;

        static Rigidbody() { Physics.Hook(); }

        public Rigidbody() { all.Add(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { this.force += force; }
        /// <summary>
        /// The body moves at once here, unlike Unity, which applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        // Forces and gravity change velocity, velocity moves the body; its own non-trigger collider lands on what is below it.
        internal void Integrate(float dt)
        {
            Vector3 f = force;
            force = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            // angularVelocity never turns the body and there is no drag, unlike Unity.
            velocity += (f / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            Vector3 step = velocity * dt;
            Transform t = transform;
            Collider own = GetComponent<Collider>();
            if (step.y <= 0f && own != null && own.active && !own.isTrigger)
            {
                Bounds b = own.bounds;
                if (Physics.Cast(b.center + new Vector3(step.x, 0f, step.z), Vector3.down, 0f, b.extents.y - step.y, ~0, false, t, out RaycastHit hit))
                {
                    step.y = hit.point.y - b.min.y;
                    velocity = new Vector3(velocity.x, 0f, velocity.z);
                }
            }
            t.position += step;
        }

        internal static List<Rigidbody> Live()
        {
            all.RemoveAll(r => r == null);
            return all.FindAll(r => r.gameObject.InScene && r.gameObject.activeInHierarchy);
        }
    }
}
