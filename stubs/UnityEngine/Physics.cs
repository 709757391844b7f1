// Stand-in for the Unity engine's physics: colliders and rigidbodies hold their values, Raycast tests
// rays against the colliders' world bounds. Nothing is simulated; the host sends trigger and
// collision messages itself.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World-space box around the collider.
        public Bounds bounds
        {
            get
            {
                Vector3 center, extents;
                LocalBox(out center, out extents);
                Vector3 lo = Vector3.zero, hi = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3(
                        (i & 1) == 0 ? -extents.x : extents.x,
                        (i & 2) == 0 ? -extents.y : extents.y,
                        (i & 4) == 0 ? -extents.z : extents.z);
                    Vector3 p = transform.TransformPoint(corner);
                    lo = i == 0 ? p : Vector3.Min(lo, p);
                    hi = i == 0 ? p : Vector3.Max(hi, p);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        // Centre and half size of the collider's box in its own space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = Vector3.zero;
            extents = Vector3.zero;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 extents)
        {
            c = center;
            extents = size * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        internal Vector3 center = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 extents)
        {
            // The radius grows with the largest scale axis.
            Vector3 s = transform.lossyScale;
            float largest = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            float r = radius * largest;
            c = center;
            extents = new Vector3(Divide(r, s.x), Divide(r, s.y), Divide(r, s.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : Math.Abs(a / b);
        }
    }

    public class CapsuleCollider : Collider
    {
        // 0, 1, 2: along x, y, z.
        internal int direction = 1;

        public Vector3 center { get; set; } = Vector3.zero;
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 extents)
        {
            float half = Math.Max(height * 0.5f, radius);
            c = center;
            extents = new Vector3(direction == 0 ? half : radius, direction == 1 ? half : radius, direction == 2 ? half : radius);
        }
    }

    public class Rigidbody : Component
    {
        internal float mass = 1f;

        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        // Changes the velocity only: nothing moves the body.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            // Unity collects the force and applies it at the next physics step using the fixed
            // time step; this stub adds it to velocity at once and scales ForceMode.Force by
            // Time.deltaTime.
            velocity = velocity + force * ((mode == ForceMode.Impulse ? 1f : Time.deltaTime) / mass);
        }
    }

    public class Collision
    {
        internal GameObject other;

        public GameObject gameObject { get { return other; } }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        internal Vector3 hitPoint;
        internal Vector3 hitNormal;
        internal float hitDistance;

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get { return hitPoint; } }
        public Vector3 normal { get { return hitNormal; } }
        /// <summary>
        /// Unity gives the transform of the hit collider's rigidbody when it has one; this stub
        /// always gives the collider's own transform.
        /// </summary>
        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
        public float distance { get { return hitDistance; } }
    }

    public static class Physics
    {
        // The nearest enabled collider on a layer in layerMask whose world box the ray enters within
        // maxDistance; a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.IsRunning)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    float t;
                    Vector3 normal;
                    // Every collider is tested as its world axis-aligned box, so a ray can hit a
                    // sphere or capsule at a box corner where Unity, which tests the real shape,
                    // would miss.
                    if (col != null && col.enabled && Enter(origin, dir, col.bounds, out t, out normal)
                        && t <= maxDistance && (!found || t < hitInfo.hitDistance))
                    {
                        found = true;
                        hitInfo.hitCollider = col;
                        hitInfo.hitDistance = t;
                        hitInfo.hitPoint = origin + dir * t;
                        hitInfo.hitNormal = normal;
                    }
                }
            }
            return found;
        }

        // Where the ray enters the box (slab test), and the normal of the face it enters through.
        static bool Enter(Vector3 origin, Vector3 dir, Bounds box, out float tEnter, out Vector3 normal)
        {
            tEnter = float.NegativeInfinity;
            normal = Vector3.zero;
            float tExit = float.PositiveInfinity;
            Vector3 lo = box.min, hi = box.max;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo[axis] || o > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o) / d, t2 = (hi[axis] - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    enterAxis = axis;
                }
                tExit = Math.Min(tExit, far);
            }
            if (enterAxis < 0 || tEnter > tExit || tEnter < 0f)
            {
                return false;
            }
            float sign = dir[enterAxis] > 0f ? -1f : 1f;
            normal = new Vector3(enterAxis == 0 ? sign : 0f, enterAxis == 1 ? sign : 0f, enterAxis == 2 ? sign : 0f);
            return true;
        }
    }
}
