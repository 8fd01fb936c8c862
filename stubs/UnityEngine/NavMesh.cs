// Stand-in for Unity 5 (UnityEngine): NavMesh paths as straight lines and a NavMeshAgent that walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        /// <summary>
        /// Always succeeds with a two-corner straight line here and ignores areaMask and any
        /// obstacles, unlike Unity, which searches the baked NavMesh and returns false when it
        /// finds no path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
        Vector3 target;
        bool hasTarget;
        bool stopped;

        static NavMeshAgent() { Engine.FrameUpdate += MoveAll; }

        public NavMeshAgent() { all.Add(this); }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return hasTarget ? Vector3.Distance(transform.position, target) : 0f; } }

        public Vector3 desiredVelocity
        {
            get { return hasTarget && !stopped && remainingDistance > stoppingDistance ? (target - transform.position).normalized * speed : Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() { stopped = false; }

        // After the Update messages: up to speed * deltaTime along the straight line, until it is within stoppingDistance.
        void Move(float dt)
        {
            // velocity jumps straight to desiredVelocity every frame here, with none of the
            // acceleration that Unity's agent applies.
            Vector3 want = desiredVelocity;
            float step = Mathf.Min(speed * dt, remainingDistance);
            velocity = want;
            if (want == Vector3.zero || !updatePosition)
            {
                return;
            }
            Transform t = transform;
            t.position += want.normalized * step;
            Vector3 flat = new Vector3(want.x, 0f, want.z);
            if (updateRotation && flat != Vector3.zero)
            {
                t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            }
        }

        static void MoveAll()
        {
            all.RemoveAll(a => a == null);
            foreach (NavMeshAgent a in all.ToArray())
            {
                if (a != null && a.isActiveAndEnabled && a.gameObject.InScene)
                {
                    a.Move(Time.deltaTime);
                }
            }
        }
    }
}
