// Stand-in for Unity's physics engine (UnityEngine), which is not rebuilt: a plain one. Bodies move by
// their velocity and turn by their angular velocity each fixed step, forces act with the mass, the
// friction of a body's colliders slows it on the ground (y = 0), and colliders are boxes aligned with
// the axes that report OnTriggerEnter and OnCollisionEnter once when they start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public Vector3 centerOfMass;
        public bool useGravity = true;
        public float maxAngularVelocity = 7;

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        // The mass spread through its collider's box, as a solid block turns.
        float inertia
        {
            get
            {
                Collider c = GetComponent<Collider>();
                Vector3 s = c == null ? Vector3.one : Vector3.Scale(c.LocalSize, transform.lossyScale);
                return mass * (s.x * s.x + s.y * s.y + s.z * s.z) / 12;
            }
        }

        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        /// <summary>
        /// In this stub every axis is divided by one scalar taken from the collider's box, whereas
        /// Unity uses the body's inertia tensor, which differs per axis.
        /// </summary>
        public void AddTorque(Vector3 torque) => angularVelocity += torque / inertia * Time.fixedDeltaTime;
        public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.rotation * torque);
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract Vector3 LocalSize { get; }

        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 h = LocalSize / 2, min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = transform.TransformPoint(center + corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return (min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;
        internal override Vector3 LocalSize => new Vector3(direction == 0 ? height : radius * 2, direction == 1 ? height : radius * 2, direction == 2 ? height : radius * 2);
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            var colliders = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
            var attached = colliders.Select(c => (c, body: c.attachedRigidbody)).ToList();
            foreach (var body in attached.Where(e => e.body != null).GroupBy(e => e.body))
            {
                Move(body.Key, body.Max(e => e.c.material == null ? 0.6f : e.c.material.dynamicFriction), dt);
            }

            var boxes = attached.Select(e => (e.c, e.body, box: e.c.Bounds())).OrderBy(e => e.box.min.z).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].box.min.z <= a.box.max.z; j++)
                {
                    var b = boxes[j];
                    if ((a.body == null && b.body == null) || a.body == (object)b.body) continue;
                    Vector3 min = Vector3.Max(a.box.min, b.box.min), max = Vector3.Min(a.box.max, b.box.max);
                    if (min.x > max.x || min.y > max.y || min.z > max.z) continue;
                    var key = a.c.GetHashCode() < b.c.GetHashCode() ? (a.c, b.c) : (b.c, a.c);
                    now.Add(key);
                    // In this stub overlapping bodies are only reported: they are never pushed
                    // apart or stopped, and no Stay or Exit message follows. Unity's solver
                    // separates solid colliders and sends those messages.
                    if (!touching.Contains(key)) Report(a.c, b.c, (min + max) / 2);
                }
            }
            touching = now;
        }

        static void Move(Rigidbody rb, float friction, float dt)
        {
            Transform t = rb.transform;
            Vector3 pos = t.position;
            bool onGround = pos.y <= 1e-3f;
            if (rb.useGravity && !onGround) rb.velocity += gravity * dt;
            if (onGround)
            {
                float slow = friction * -gravity.y * dt;
                var flat = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                float speed = flat.magnitude;
                flat = speed > slow ? flat * ((speed - slow) / speed) : Vector3.zero;
                rb.velocity = new Vector3(flat.x, rb.velocity.y, flat.z);
                // Lying on the ground stops a roll or a tumble; the turn about the vertical stays.
                var tilt = new Vector3(rb.angularVelocity.x, 0, rb.angularVelocity.z);
                float spin = tilt.magnitude;
                tilt = spin > slow ? tilt * ((spin - slow) / spin) : Vector3.zero;
                rb.angularVelocity = new Vector3(tilt.x, rb.angularVelocity.y, tilt.z);
            }
            if (rb.angularVelocity.magnitude > rb.maxAngularVelocity) rb.angularVelocity = rb.angularVelocity.normalized * rb.maxAngularVelocity;
            if (rb.velocity == Vector3.zero && rb.angularVelocity == Vector3.zero) return;

            Vector3 next = pos + rb.velocity * dt;
            if (next.y < 0 && pos.y >= 0)
            {
                next.y = 0;
                rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
            }
            t.position = next;
            float angle = rb.angularVelocity.magnitude * dt * 180 / Mathf.PI;
            // In this stub the body turns about the transform's origin, since centerOfMass is
            // never read, whereas Unity turns a body about its center of mass.
            if (angle > 0) t.rotation = Quaternion.AngleAxis(angle, rb.angularVelocity) * t.rotation;
        }

        static void Report(Collider a, Collider b, Vector3 point)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                GameObject target = self.attachedRigidbody?.gameObject ?? self.gameObject;
                var hit = new Collision { gameObject = other.attachedRigidbody?.gameObject ?? other.gameObject, collider = other, contacts = new[] { new ContactPoint { point = point } } };
                foreach (GameObject g in new[] { self.gameObject, target }.Distinct())
                {
                    if (trigger) g.SendMessage("OnTriggerEnter", other);
                    else g.SendMessage("OnCollisionEnter", hit);
                }
            }
        }
    }
}
