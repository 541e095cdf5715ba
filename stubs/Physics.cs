// Stand-in for Unity's physics: rigidbodies moved each fixed step, collider shapes with Raycast. A falling body stops on
// top of a collider below it; there is no other contact, and the host sends OnTriggerEnter / OnCollisionEnter itself.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 force;

        public void AddForce(Vector3 f) => force += f;

        internal void Step(float dt)
        {
            if (isKinematic) { velocity = Vector3.zero; force = Vector3.zero; return; }
            // Gravity is fixed at -9.81 on y; Unity uses Physics.gravity, which has that value by
            // default but can be changed.
            velocity += force / mass * dt + (useGravity ? new Vector3(0, -9.81f, 0) * dt : Vector3.zero);
            force = Vector3.zero;
            Vector3 next = transform.position + velocity * dt;
            if (velocity.y < 0)
                foreach (Collider c in FindObjectsOfType<Collider>())
                    if (!Own(c.transform) && c.Distance(next) < 0 && c.Distance(transform.position) >= 0)
                    {
                        next.y = transform.position.y;
                        velocity.y = 0;
                        break;
                    }
            transform.position = next;
        }

        bool Own(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t == transform) return true;
            return false;
        }
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
    }

    /// <summary>
    /// Only the collider is given; Unity's Collision also has contact points, relative velocity and
    /// the other body's objects.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Collision(Collider collider) { this.collider = collider; }
    }

    public class Collider : Component
    {
        public PhysicMaterial material = new PhysicMaterial();

        // Distance from a world point to the shape's surface, negative inside.
        internal virtual float Distance(Vector3 p) => float.PositiveInfinity;

        // Marches along the ray by the distance to the surface; a ray that starts inside hits nothing.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t = 0;
            for (int i = 0; i < 500 && t <= maxDistance; i++)
            {
                float d = Distance(ray.GetPoint(t));
                if (d < 0 && i == 0) return false;
                if (d < 1e-4f)
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(t) };
                    return true;
                }
                t += d;
            }
            return false;
        }

        internal Vector3 Scale => new Vector3(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y), Math.Abs(transform.lossyScale.z));
        internal Vector3 WorldCenter(Vector3 center) => transform.position + transform.TransformDirection(Vector3.Scale(center, transform.lossyScale));
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override float Distance(Vector3 p)
        {
            Vector3 s = Scale;
            return (p - WorldCenter(center)).magnitude - radius * Mathf.Max(s.x, s.y, s.z);
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;
        public Vector3 center;

        internal override float Distance(Vector3 p)
        {
            Vector3 s = Scale, axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float r = radius * (direction == 0 ? Mathf.Max(s.y, s.z) : direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z));
            float half = Mathf.Max(height * along / 2 - r, 0);
            Vector3 c = WorldCenter(center), a = transform.TransformDirection(axis);
            Vector3 nearest = c + a * Mathf.Clamp(Vector3.Dot(p - c, a), -half, half);
            return (p - nearest).magnitude - r;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override float Distance(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - WorldCenter(center)), h = Vector3.Scale(size, Scale) / 2;
            Vector3 q = new Vector3(Math.Abs(l.x) - h.x, Math.Abs(l.y) - h.y, Math.Abs(l.z) - h.z);
            Vector3 outside = new Vector3(Mathf.Max(q.x, 0), Mathf.Max(q.y, 0), Mathf.Max(q.z, 0));
            return outside.magnitude + Mathf.Min(Mathf.Max(q.x, q.y, q.z), 0);
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(100, 60, 100);
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData = new TerrainData();
    }

    public class CharacterController : Collider { }
}
