// Stand-in for Unity's engine (not the real engine): raycasts, colliders, rigidbodies, layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// The layer names are a fixed table in this stub, unlike Unity, which reads them from the
        /// project's tag and layer settings.
        /// </summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Player", 8 }, { "Raycast:IgnoreWall", 9 }, { "Raycast:IgnoreGround", 10 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var best = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                    continue;
                foreach (Collider col in go.components.OfType<Collider>())
                {
                    float d;
                    Vector3 n;
                    if (col.enabled && col.Intersect(origin, dir, out d, out n) && d <= maxDistance && d < best.distance)
                        best = new RaycastHit { distance = d, normal = n, point = origin + dir * d, collider = col };
                }
            }
            hitInfo = best.collider != null ? best : new RaycastHit();
            return best.collider != null;
        }

        // Moves every awake, non-kinematic body by its velocity.
        internal static void Simulate(float dt)
        {
            // In this stub, bodies only move by velocity, gravity and drag, and colliders play no
            // part. Unlike Unity, nothing collides or bounces here, and no body rotates.
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                var rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic)
                    continue;
                if (rb.useGravity)
                    rb.velocity += gravity * dt;
                rb.velocity = rb.velocity * (1f / (1f + rb.drag * dt));
                go.transform.position += rb.velocity * dt;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        internal abstract bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);
        internal abstract Vector3 Extents { get; }
        internal abstract Vector3 WorldCenter { get; }

        // The closest point of the world-aligned bounding box.
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 c = WorldCenter, e = Extents;
            return new Vector3(Mathf.Clamp(position.x, c.x - e.x, c.x + e.x), Mathf.Clamp(position.y, c.y - e.y, c.y + e.y), Mathf.Clamp(position.z, c.z - e.z, c.z + e.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        static float At(Vector3 v, int i) => i == 0 ? v.x : (i == 1 ? v.y : v.z);

        // The ray is taken into the box's local space, where the box is axis-aligned.
        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o;
            Vector3 lo = center - size / 2, hi = center + size / 2, n = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0;
            normal = n;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < At(lo, i) || oi > At(hi, i))
                        return false;
                    continue;
                }
                float t1 = (At(lo, i) - oi) / di, t2 = (At(hi, i) - oi) / di;
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    float side = t1 < t2 ? -1 : 1;
                    n = new Vector3(i == 0 ? side : 0, i == 1 ? side : 0, i == 2 ? side : 0);
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (n == Vector3.zero || near > far || near < 0)
                return false;
            distance = near;
            normal = (t.rotation * Vector3.Scale(n, Vector3.Inverse(t.LossyScale))).normalized;
            return true;
        }

        internal override Vector3 WorldCenter => transform.TransformPoint(center);

        internal override Vector3 Extents
        {
            get
            {
                Vector3 h = Vector3.Scale(size / 2, transform.LossyScale), e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 a = transform.rotation * new Vector3(i == 0 ? h.x : 0, i == 1 ? h.y : 0, i == 2 ? h.z : 0);
                    e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                return e;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal override Vector3 Extents => Vector3.one * (radius * Math.Max(Math.Abs(transform.LossyScale.x), Math.Max(Math.Abs(transform.LossyScale.y), Math.Abs(transform.LossyScale.z))));

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = Extents.x;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir);
            float q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            if (q < 0 || b > 0 || disc < 0)
                return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * distance - c).normalized;
            return true;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once in this stub, even on a kinematic body. Unity ignores
            // forces on kinematic bodies and applies the others in the next physics step, so right
            // after AddForce, Unity still reports the old velocity.
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    /// <summary>
    /// This stub has only Average and Maximum, while Unity also has Multiply and Minimum.
    /// </summary>
    public enum PhysicMaterialCombine
    {
        Average = 0,
        Maximum = 3,
    }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
    }
}
