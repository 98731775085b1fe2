// A plain stand-in for the Unity engine's physics, not Unity: axis-aligned boxes, gravity, resting on
// the ground, contacts and queries; no other collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Simulate steps non-kinematic bodies under gravity, force and drag, then lifts any box that
    /// sank into a body-less collider up onto it. It then sends trigger and collision messages for
    /// the pairs that overlap after the move. The contacts set carries the pairs from one step to
    /// the next, which decides the Enter and Exit messages.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        /// <summary>
        /// Only "Default" is known here, giving 0, and every other name gives -1. Unity also knows
        /// its other built-in layers and the project's named layers.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag;
        public bool isKinematic;
        public Vector3 velocity;
        internal Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        /// <summary>
        /// The point is ignored, so spin adds nothing. Unity adds the velocity that angular
        /// velocity gives at that point.
        /// </summary>
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) => velocity;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
    }

    /// <summary>Kept axis-aligned whatever the rotation.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            min = c - half;
            max = c + half;
        }
    }

    public class Collision
    {
        public Rigidbody rigidbody;
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB) =>
            minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z;

        static (Vector3 min, Vector3 max) Bounds(Collider c)
        {
            c.Bounds(out var min, out var max);
            return (min, max);
        }

        static Vector3 Velocity(Rigidbody rb) => rb ? rb.velocity : Vector3.zero;

        internal static void Simulate(float dt)
        {
            var colliders = Engine.All<Collider>();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var ground = colliders.Where((c, i) => !c.isTrigger && !bodies[i]).Select(Bounds).ToList();
            foreach (var rb in Engine.All<Rigidbody>().Where(rb => !rb.isKinematic))
            {
                rb.velocity += (new Vector3(0f, -9.81f, 0f) + rb.force / rb.mass) * dt;
                rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
                rb.force = Vector3.zero;
                rb.position += rb.velocity * dt;
                // A box whose bottom has sunk through the top of the ground comes to rest on it.
                foreach (var body in colliders.Where((c, i) => !c.isTrigger && bodies[i] == rb))
                    foreach (var (gMin, gMax) in ground)
                    {
                        body.Bounds(out var min, out var max);
                        if (min.y < gMax.y && max.y > gMax.y && Overlap(min, max, new Vector3(gMin.x, min.y, gMin.z), new Vector3(gMax.x, max.y, gMax.z)))
                        {
                            rb.position += new Vector3(0f, gMax.y - min.y, 0f);
                            rb.velocity.y = Math.Max(0f, rb.velocity.y);
                        }
                    }
            }

            // Bounds and bodies are read once a step, after the bodies have moved.
            var bounds = colliders.Select(Bounds).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ((ra == rb && ra) || !Overlap(bounds[i].min, bounds[i].max, bounds[j].min, bounds[j].max))
                        continue;
                    if (trigger ? ra || rb : ra && !ra.isKinematic || rb && !rb.isKinematic)
                        touching.Add((a, b));
                }
            // Solid pairs get OnCollisionEnter and OnCollisionStay but never OnCollisionExit, and
            // trigger pairs get no OnTriggerStay. Unity sends both.
            foreach (var (a, b) in touching)
            {
                bool first = !contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (first)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                    continue;
                }
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                var toA = new Collision { rigidbody = rb, gameObject = b.gameObject, relativeVelocity = Velocity(rb) - Velocity(ra) };
                var toB = new Collision { rigidbody = ra, gameObject = a.gameObject, relativeVelocity = Velocity(ra) - Velocity(rb) };
                if (first)
                {
                    a.gameObject.SendMessage("OnCollisionEnter", toA);
                    b.gameObject.SendMessage("OnCollisionEnter", toB);
                }
                a.gameObject.SendMessage("OnCollisionStay", toA);
                b.gameObject.SendMessage("OnCollisionStay", toB);
            }
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && p.Item1 && p.Item2 && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                a.gameObject.SendMessage("OnTriggerExit", b);
                b.gameObject.SendMessage("OnTriggerExit", a);
            }
            contacts = touching;
        }

        /// <summary>
        /// The orientation is ignored and the box stays axis-aligned, where Unity turns the box by
        /// it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Engine.All<Collider>().Where(c =>
            {
                c.Bounds(out var min, out var max);
                return (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(min, max, center - halfExtents, center + halfExtents);
            }).ToArray();

        // A ray that starts inside a collider doesn't hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Engine.All<Collider>().Any(c =>
            {
                c.Bounds(out var min, out var max);
                if (Overlap(min, max, origin, origin))
                    return false;
                float near = 0f, far = maxDistance;
                var d = direction.normalized;
                float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(v[i]) < 1e-6f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i])
                            return false;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                return near <= far;
            });
    }
}
