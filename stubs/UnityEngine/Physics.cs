// Stand-in for the Unity engine's physics (colliders, rigidbodies, Physics queries, triggers): rays, lines and spheres are
// tested against the bounds of the colliders that exist and against a flat ground at the active terrain's height;
// OnTriggerEnter/OnTriggerExit are sent when collider bounds start or stop overlapping. A body that is not kinematic
// moves by its velocity each frame; forces, gravity and collisions are not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known, so a layer name defined in the project gives -1
        /// here, where Unity would give its index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Builtin, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Builtin.Length ? s_Builtin[layer] : ""; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true, freezeRotation;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        // The physics step: a body that is not kinematic moves by its velocity.
        internal override void EngineUpdate() { if (!isKinematic) transform.position += velocity * Time.deltaTime; }
        /// <summary>
        /// Forces and torques are ignored here, while in Unity they change the body's velocity.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddTorque(Vector3 torque) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class PhysicMaterial : Object { }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public PhysicMaterial sharedMaterial, material;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }
        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 s = transform.lossyScale;
            Vector3 ext = Vector3.Scale(size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))) * 0.5f;
            Vector3 c = transform.TransformPoint(center);
            Vector3 r = transform.rotation * Vector3.right * ext.x, u = transform.rotation * Vector3.up * ext.y, f = transform.rotation * Vector3.forward * ext.z;
            Vector3 half = new Vector3(Mathf.Abs(r.x) + Mathf.Abs(u.x) + Mathf.Abs(f.x), Mathf.Abs(r.y) + Mathf.Abs(u.y) + Mathf.Abs(f.y), Mathf.Abs(r.z) + Mathf.Abs(u.z) + Mathf.Abs(f.z));
            return new Bounds(c, half * 2f);
        }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.Hit(this, ray, maxDistance, out hitInfo); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds { get { return WorldBounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                size[direction] = Mathf.Max(height, radius * 2f);
                return WorldBounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        public override Bounds bounds { get { return WorldBounds(sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero, sharedMesh != null ? sharedMesh.bounds.size : Vector3.one); } }
    }

    public class TerrainCollider : Collider
    {
        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(1e6f, 0f, 1e6f)); } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Object o in Engine.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && !(c is TerrainCollider) && ((1 << c.gameObject.layer) & layerMask) != 0) result.Add(c);
            }
            return result;
        }

        internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float d;
            Bounds b = c.bounds;
            // As in Unity, a ray that starts inside a collider does not hit it.
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d < 0f) return false;
            if (d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            // The hit is taken on the collider's axis-aligned bounds, not its shape, and the
            // normal points back along the ray instead of out of the surface as in Unity.
            hit = new RaycastHit { collider = c, distance = d, point = p, normal = -ray.direction };
            return true;
        }

        static bool Ground(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Terrain t = Terrain.activeTerrain;
            if (t == null || ((1 << t.gameObject.layer) & layerMask) == 0 || Mathf.Abs(ray.direction.y) < 1e-6f) return false;
            float y = t.GetPosition().y + t.SampleHeight(ray.origin);
            float d = (y - ray.origin.y) / ray.direction.y;
            if (d < 0f || d > maxDistance) return false;
            hit = new RaycastHit { collider = t.GetComponent<Collider>(), distance = d, point = ray.GetPoint(d), normal = Vector3.up };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            RaycastHit h;
            foreach (Collider c in Colliders(layerMask)) if (Hit(c, ray, maxDistance, out h)) hits.Add(h);
            if (Ground(ray, maxDistance, layerMask, out h)) hits.Add(h);
            // Hits are sorted nearest first here; Unity's RaycastAll returns them in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(ray, out h, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Linecast(start, end, out h, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            // The sphere is tested against axis-aligned bounds instead of the collider's actual
            // shape as in Unity.
            return Colliders(layerMask).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
        public static void IgnoreCollision(Collider a, Collider b) { }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { }

        internal static void CheckTriggers()
        {
            List<Collider> all = Colliders(AllLayers);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed on either collider, unlike Unity, which sends trigger
                    // messages only when one of the pair has one; OnTriggerStay is never sent.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now)
                if (!s_Touching.Contains(pair)) Notify(pair, "OnTriggerEnter");
            foreach (var pair in s_Touching)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) Notify(pair, "OnTriggerExit");
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            Messages.Send(pair.Item1.gameObject, message, pair.Item2);
            if (pair.Item2 != null && !pair.Item2.m_Destroyed) Messages.Send(pair.Item2.gameObject, message, pair.Item1);
        }
    }
}
