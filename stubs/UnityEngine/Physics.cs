// Stand-in for the Unity engine (UnityEngine): physics. The world is flat ground: every active
// Collider that is not a trigger or a WheelCollider is a horizontal plane at its object's height,
// which rays cast from above hit. A Rigidbody adds up the forces it is given and, after each fixed
// step, moves by gravity and those forces - linear motion only: no rotation, no collisions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;

        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> grounds(int layerMask)
        {
            // Triggers are never hit in this stub, whereas Unity's raycasts hit triggers by
            // default through Physics.queriesHitTriggers.
            return Resources.FindObjectsOfTypeAll<Collider>()
                .Where(c => !(c is WheelCollider) && !c.isTrigger && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>The hits of a ray on the ground planes within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider ground in grounds(layerMask))
            {
                float height = origin.y - ground.transform.position.y;
                if (height < 0f || dir.y >= 0f) continue;
                float distance = height / -dir.y;
                if (distance > maxDistance) continue;
                hits.Add(new RaycastHit { point = origin + dir * distance, normal = Vector3.up, distance = distance, collider = ground });
            }
            // Hits are sorted nearest first here, while Unity's RaycastAll gives them in no
            // guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public bool isKinematic;
        private Vector3 force;
        private Vector3 torque;

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: force += f * mass; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }

        /// <summary>With no rotation here, a force at a point moves the body as a force at its centre; its moment is kept as torque.</summary>
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(f, mode);
            torque += Vector3.Cross(position - worldCenterOfMass, f);
        }

        /// <summary>
        /// The mode is ignored here, unlike Unity, which applies each ForceMode with the body's
        /// inertia, and step clears the sum without ever turning the body.
        /// </summary>
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { torque += t; }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        }

        internal static void step(float dt)
        {
            foreach (Rigidbody body in Resources.FindObjectsOfTypeAll<Rigidbody>())
            {
                if (!body.gameObject.activeInHierarchy) continue;
                if (!body.isKinematic)
                {
                    body.velocity += (body.force / body.mass + Physics.gravity) * dt;
                    body.transform.position += body.velocity * dt;
                }
                body.force = Vector3.zero;
                body.torque = Vector3.zero;
            }
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float force;
        public Collider collider;
    }

    /// <summary>Finds the ground under the wheel within radius + suspensionDistance; it pushes nothing.</summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;
        /// <summary>
        /// Nothing in this stub reads this value, so it drives no wheel, unlike Unity's
        /// WheelCollider, which applies it as drive torque.
        /// </summary>
        public float motorTorque;

        public bool isGrounded
        {
            get
            {
                WheelHit hit;
                return GetGroundHit(out hit);
            }
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            RaycastHit ray;
            hit = new WheelHit();
            if (!Physics.Raycast(transform.position, -transform.up, out ray, radius + suspensionDistance)) return false;
            hit.point = ray.point;
            hit.normal = ray.normal;
            hit.collider = ray.collider;
            // The spring's push at this compression.
            float compression = suspensionDistance > 0f ? 1f - (ray.distance - radius) / suspensionDistance : 1f;
            hit.force = suspensionSpring.spring * Mathf.Clamp01(compression);
            return true;
        }
    }
}
