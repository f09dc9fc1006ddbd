// Stand-in for the Unity engine: physics. No physics engine: colliders are world axis-aligned boxes,
// a non-kinematic Rigidbody moves by its velocity each fixed step, wheel colliders keep what the scripts
// set, casts test the boxes, and after each FixedUpdate the Host raises OnTriggerEnter/Exit (and
// OnCollisionEnter/Exit for solid pairs) when two boxes, one with a Rigidbody, start or stop overlapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 _center, Vector3 _size)
        {
            center = _center;
            extents = _size * 0.5f;
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds _other)
        {
            return min.x <= _other.max.x && max.x >= _other.min.x && min.y <= _other.max.y && max.y >= _other.min.y
                && min.z <= _other.max.z && max.z >= _other.min.z;
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        public static implicit operator int(LayerMask _mask) { return _mask.value; }
        public static implicit operator LayerMask(int _value) { return new LayerMask { value = _value }; }

        /// <summary>
        /// Layers are named on first ask, from 8 up, as a project's tag manager would list them
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is given a new layer from 8 up here, where Unity returns -1.
            int index = s_layers.IndexOf(layerName);
            if (index >= 0)
                return index;
            while (s_layers.Count < 8)
                s_layers.Add("");
            s_layers.Add(layerName);
            return s_layers.Count - 1;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            bool perMass = mode == ForceMode.Force || mode == ForceMode.Impulse;
            bool perStep = mode == ForceMode.Force || mode == ForceMode.Acceleration;
            // Velocity changes at once and kinematic bodies are changed too, while Unity applies
            // the force at the next physics step and ignores it on kinematic bodies.
            velocity = velocity + force * ((perMass ? 1f / mass : 1f) * (perStep ? Time.fixedDeltaTime : 1f));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            // Rotation is ignored and a sphere is scaled per axis, whereas Unity's bounds enclose
            // the rotated shape and a sphere takes its largest axis scale.
            get { return new Bounds(transform.TransformPoint(LocalCenter), Vector3.Scale(LossyScale(), LocalSize)); }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

        private Vector3 LossyScale()
        {
            var scale = Vector3.one;
            for (var t = transform; t != null; t = t.parent)
                scale = Vector3.Scale(scale, t.localScale);
            return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (2f * radius); } }
    }

    public struct WheelHit
    {
        public Vector3 point;
        public float forwardSlip;
        public float sidewaysSlip;
        public Collider collider;
    }

    /// <summary>
    /// Keeps torques and steer; its pose is its transform turned by the steer angle; it is grounded
    /// when a collider lies within its radius below it
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float sidewaysSlip;

        public bool isGrounded
        {
            get { WheelHit hit; return GetGroundHit(out hit); }
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Unity's pose also follows suspension compression and wheel spin, while here only the
            // steer angle is applied.
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            RaycastHit ray;
            hit = new WheelHit();
            if (!enabled || !Physics.Linecast(transform.position, transform.position - Vector3.up * (radius + suspensionDistance), out ray, ~0, this))
                return false;
            hit.point = ray.point;
            hit.collider = ray.collider;
            hit.sidewaysSlip = sidewaysSlip;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics
    {
        private static readonly HashSet<KeyValuePair<Collider, Collider>> s_contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        #region casts

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Linecast(start, end, out hitInfo, layerMask, null);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Linecast(ray.origin, ray.origin + ray.direction * maxDistance, out hitInfo, layerMask);
        }

        internal static bool Linecast(Vector3 _start, Vector3 _end, out RaycastHit _hit, int _layerMask, Collider _ignore)
        {
            _hit = new RaycastHit { distance = float.MaxValue };
            var dir = _end - _start;
            foreach (var collider in Colliders())
            {
                float t;
                // A segment starting inside a box hits it at distance 0, while Unity's casts miss
                // colliders that contain their origin.
                if (collider == _ignore || collider is WheelCollider || (_layerMask & (1 << collider.gameObject.layer)) == 0 || !Segment(collider.bounds, _start, dir, out t))
                    continue;
                if (t * dir.magnitude < _hit.distance)
                    _hit = new RaycastHit { point = _start + dir * t, distance = t * dir.magnitude, collider = collider };
            }
            return _hit.collider != null;
        }

        /// <summary>
        /// Slab test: the first t in 0..1 where _start + t*_dir enters the box
        /// </summary>
        private static bool Segment(Bounds _box, Vector3 _start, Vector3 _dir, out float _t)
        {
            float near = 0f, far = 1f;
            float[] s = { _start.x, _start.y, _start.z }, d = { _dir.x, _dir.y, _dir.z };
            float[] lo = { _box.min.x, _box.min.y, _box.min.z }, hi = { _box.max.x, _box.max.y, _box.max.z };
            for (int i = 0; i < 3; ++i)
            {
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (s[i] < lo[i] || s[i] > hi[i])
                        near = 2f;
                    continue;
                }
                float a = (lo[i] - s[i]) / d[i], b = (hi[i] - s[i]) / d[i];
                near = Mathf.Max(near, a < b ? a : b);
                far = far < (a > b ? a : b) ? far : (a > b ? a : b);
            }
            _t = near;
            return near <= far;
        }

        #endregion

        #region simulation

        private static List<Collider> Colliders()
        {
            return Host.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// One fixed step: bodies move by their velocity, then overlaps that began or ended are messaged
        /// </summary>
        internal static void Simulate()
        {
            foreach (var body in Host.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()))
            {
                if (!body.isKinematic)
                    body.transform.position = body.transform.position + body.velocity * Time.fixedDeltaTime;
            }

            var colliders = Colliders().Where(c => !(c is WheelCollider)).ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; ++i)
            {
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // Any pair where at least one side has a rigidbody is messaged, kinematic ones
                    // too, while Unity sends collision messages only when a non-kinematic body is
                    // involved; Stay messages are never sent here.
                    if (a.attachedRigidbody == b.attachedRigidbody || !a.bounds.Intersects(b.bounds))
                        continue;
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!s_contacts.Contains(pair))
                        Contact(a, b, "Enter");
                }
            }
            foreach (var pair in s_contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (pair.Key && pair.Value)
                    Contact(pair.Key, pair.Value, "Exit");
            }
            s_contacts.Clear();
            s_contacts.UnionWith(now);
        }

        private static void Contact(Collider _a, Collider _b, string _phase)
        {
            bool trigger = _a.isTrigger || _b.isTrigger;
            Rigidbody bodyA = _a.attachedRigidbody, bodyB = _b.attachedRigidbody;
            var relative = (bodyA != null ? bodyA.velocity : Vector3.zero) - (bodyB != null ? bodyB.velocity : Vector3.zero);
            Notify(_a, bodyA, trigger ? (object)_b : new Collision { collider = _b, rigidbody = bodyB, relativeVelocity = relative }, trigger, _phase);
            Notify(_b, bodyB, trigger ? (object)_a : new Collision { collider = _a, rigidbody = bodyA, relativeVelocity = relative }, trigger, _phase);
        }

        private static void Notify(Collider _self, Rigidbody _body, object _other, bool _trigger, string _phase)
        {
            var message = (_trigger ? "OnTrigger" : "OnCollision") + _phase;
            var targets = new List<GameObject> { _self.gameObject };
            if (_body != null && _body.gameObject != _self.gameObject)
                targets.Add(_body.gameObject);
            // Unity also sends trigger and collision messages to disabled MonoBehaviours, while
            // this stub skips them.
            foreach (var mono in targets.SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(m => m.isActiveAndEnabled).ToList())
                Messages.Send(mono, message, _other);
        }

        internal static void Reset()
        {
            s_contacts.Clear();
        }

        #endregion
    }
}
