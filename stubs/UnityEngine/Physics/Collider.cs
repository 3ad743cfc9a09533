// Stand-in for Unity's colliders and the collision data the host sends: each collider shape has its
// size in the object's local space (scaled, turned and moved by the transform) and answers a ray for real.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Where a ray (direction normalized) first enters the shape, from outside; false if it does not.</summary>
        internal virtual bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>A ray against a box in this object's local space (a ray that starts inside does not hit it, as in Unity).</summary>
        internal bool CastLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 s = t.lossyScale;
            Vector3 d = t.InverseTransformDirection(ray.direction);
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) / 2f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half) { distance = 0f; normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            distance = near;
            normal = Vector3.zero;
            if (axis < 0 || near > far || near < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f / s[axis] : 1f / s[axis];
            normal = t.TransformDirection(n).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal) => CastLocalBox(ray, center, size, out distance, out normal);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            normal = (ray.GetPoint(distance) - c).normalized;
            return q > 0f && disc >= 0f && distance >= 0f;
        }
    }

    /// <summary>A capsule answers rays as its bounding box (2 radius wide, height long along its direction axis).</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 size = Vector3.one * (radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            return CastLocalBox(ray, center, size, out distance, out normal);
        }
    }

    /// <summary>A wheel keeps the values the car code sets; there is no simulation, so it does not turn (rpm 0).</summary>
    public class WheelCollider : Collider
    {
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm => 0f;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class PhysicMaterial : Object { }

    public class Collision
    {
        /// <summary>Host-side (the engine has no simulation): the collision the host sends, with the other collider.</summary>
        public Collision(Collider collider, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Vector3 relativeVelocity { get; internal set; }
    }
}
