// Stand-in for Unity (UnityEngine): Physics queries against collider bounds, Rigidbody stepping and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        internal Collider hitCollider;

        public Collider collider { get { return hitCollider; } }
        public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : hitCollider != null ? hitCollider.transform : null;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Vector3 earth = new Vector3(0f, -9.81f, 0f);
        static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

        public static Vector3 gravity { get; set; } = earth;

        static Physics()
        {
            Engine.FixedStep += Step;
            Engine.Resetting += () =>
            {
                gravity = earth;
                touching.Clear();
            };
        }

        internal static void Hook() { }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, true, null, out _);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, true, null, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, true, null, out _);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, true, null, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            return Cast(start, end - start, 0f, (end - start).magnitude, layerMask, true, null, out _);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, true, null, out hitInfo);
        }

        // Nearest entry into a collider's bounds grown by radius; a ray starting inside a collider does not hit it.
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool triggers, Transform ignore, out RaycastHit best)
        {
            best = default(RaycastHit);
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Collider.Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !triggers && c.isTrigger || ignore != null && c.transform.IsChildOf(ignore))
                {
                    continue;
                }
                // Every collider is tested as its world axis-aligned bounds, unlike Unity, which
                // tests the real sphere, capsule or rotated box shape.
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                if (Enter(b, origin, dir, out float t, out Vector3 n) && t <= maxDistance && (!found || t < best.distance))
                {
                    found = true;
                    best = new RaycastHit { point = origin + dir * t - n * radius, normal = n, distance = t, hitCollider = c };
                }
            }
            return found;
        }

        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            Vector3 lo = b.min, hi = b.max;
            t = 0f;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > tmin)
                {
                    tmin = Mathf.Min(t1, t2);
                    axis = i;
                }
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            if (axis < 0 || tmin < 0f || tmax < tmin)
            {
                return false;
            }
            t = tmin;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        static void Step()
        {
            foreach (Rigidbody body in Rigidbody.Live())
            {
                body.Integrate(Time.fixedDeltaTime);
            }
            Triggers();
        }

        // Unity's rule: a pair reports when one of the two is a trigger and one has a Rigidbody or is a CharacterController.
        static void Triggers()
        {
            List<Collider> live = Collider.Live();
            var now = new Dictionary<long, (Collider a, Collider b)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Pairs where neither collider is a trigger get no message here, unlike Unity,
                    // which sends OnCollisionEnter, OnCollisionStay and OnCollisionExit for solid
                    // contacts.
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null || a is CharacterController || b is CharacterController)
                        && (ra == null || ra != rb) && a.bounds.Intersects(b.bounds))
                    {
                        int x = a.GetInstanceID(), y = b.GetInstanceID();
                        now[x < y ? ((long)x << 32) ^ (uint)y : ((long)y << 32) ^ (uint)x] = (a, b);
                    }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Tell(pair.Value.a, pair.Value.b, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Tell(pair.Value.a, pair.Value.b, "OnTriggerExit");
                }
            }
        }

        static void Tell(Collider a, Collider b, string message)
        {
            if (a.active && b.active)
            {
                Send(a, message, b);
                Send(b, message, a);
            }
        }

        static void Send(Collider to, string message, Collider other)
        {
            GameObject go = to.gameObject;
            Rigidbody body = to.attachedRigidbody;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go)
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
