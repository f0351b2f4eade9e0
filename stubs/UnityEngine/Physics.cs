// Stand-in for the Unity engine's physics (UnityEngine): layers, colliders, scene queries
// (OverlapSphere, Raycast, Linecast) over the scene's enabled colliders by layer mask, and
// Rigidbody velocity and force integration in the fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        // the project's layer names; the host fills the project's own from its settings table
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public class Collider : Component
    {
        private bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public bool isTrigger;

        // the point of the collider nearest to p, in world space
        internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
        // the entry distance of the ray along dir (unit length), or -1
        internal virtual float Intersect(Vector3 origin, Vector3 dir, out Vector3 normal) { normal = Vector3.up; return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p) - center;
            Vector3 h = size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return transform.TransformPoint(local + center);
        }

        // slab test in the box's own space
        internal override float Intersect(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            normal = Vector3.up;
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
            Vector3 h = size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return -1f;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            // A ray that starts inside the box hits it at distance 0 here. Unity's raycasts do not
            // report a collider that the origin lies inside.
            if (tMax < 0f || axis < 0 || tMin < 0f) return tMin < 0f && tMax >= 0f ? 0f : -1f;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = transform.TransformDirection(n).normalized;
            return tMin;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        private float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }

        internal override float Intersect(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            normal = Vector3.up;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            // Here too, an origin inside the sphere gives a hit at 0, which Unity's raycasts would
            // not report.
            if (t < 0f) t = q <= 0f ? 0f : -1f;
            if (t >= 0f) normal = (origin + dir * t - c).normalized;
            return t;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        private Vector3 force;

        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }

        public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f), ForceMode.Force); }

        /// <summary>
        /// Only gravity, forces and drag move the body here. Unlike Unity, there is no collision
        /// response, and rotation and freezeRotation are ignored.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                force = Vector3.zero;
                return;
            }
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(dt);
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask))
            {
                // Triggers are always skipped here, whereas Unity's raycasts hit them by default
                // while Physics.queriesHitTriggers is true.
                if (c.isTrigger) continue;
                Vector3 normal;
                float t = c.Intersect(origin, dir, out normal);
                if (t >= 0f && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask); }
    }
}
