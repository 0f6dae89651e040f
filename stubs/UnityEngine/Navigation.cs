// Stand-in for the Unity engine's navigation (NavMeshAgent, NavMesh, NavMeshPath, NavMeshObstacle): an agent moves in a
// straight line to its destination at its speed, on the ground of the active terrain; NavMesh.SamplePosition answers the
// point it was given.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    public struct NavMeshHit
    {
        public Vector3 position, normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners { get { return m_Corners; } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { m_Corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// Always succeeds with the given point itself and ignores maxDistance; Unity searches the
        /// baked NavMesh and returns false when none lies within range.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = areaMask, hit = true };
            return true;
        }
        /// <summary>
        /// Every path is a straight, complete line with two corners; Unity routes around unwalkable
        /// areas and can report partial or invalid paths.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        /// <summary>
        /// Never reports a blocking edge, while Unity returns true when the NavMesh interrupts the
        /// line.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit { position = targetPosition, hit = false };
            return false;
        }
        public static int GetNavMeshLayerFromName(string layerName) { return 0; }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f, height = 2f;
        public Vector3 center, size = Vector3.one, velocity;
        public bool carving;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool autoBraking = true, autoRepath = true, updatePosition = true, updateRotation = true;
        public int walkableMask = -1, avoidancePriority = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        Vector3 m_Destination;
        bool m_HasPath, m_Stopped;
        Vector3 m_Velocity;
        readonly float[] m_LayerCosts = new float[32];

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
        public bool hasPath { get { return m_HasPath; } }
        /// <summary>
        /// Paths are ready at once and the agent always counts as on the NavMesh, whereas Unity
        /// computes paths over several frames.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return true; } }
        public bool isStopped { get { return m_Stopped; } set { m_Stopped = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 desiredVelocity { get { return m_Velocity; } }
        public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
        public Vector3 steeringTarget { get { return m_Destination; } }
        public NavMeshPathStatus pathStatus { get { return m_HasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; } }
        public float remainingDistance { get { return m_HasPath ? Flat(m_Destination - transform.position).magnitude : 0f; } }
        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (m_HasPath) { p.m_Corners = new[] { transform.position, m_Destination }; p.status = NavMeshPathStatus.PathComplete; }
                return p;
            }
            set { if (value != null && value.corners.Length > 0) SetDestination(value.corners[value.corners.Length - 1]); }
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public bool SetPath(NavMeshPath p) { path = p; return true; }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, targetPosition, walkableMask, p); }
        public void Stop() { m_Stopped = true; m_Velocity = Vector3.zero; }
        public void Stop(bool stopUpdates) { Stop(); }
        public void Resume() { m_Stopped = false; }
        public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = false; m_Velocity = Vector3.zero; return true; }
        public void Move(Vector3 offset) { transform.position += offset; }
        public void SetLayerCost(int layer, float cost) { m_LayerCosts[layer] = cost; }
        public float GetLayerCost(int layer) { return m_LayerCosts[layer]; }

        internal override void EngineUpdate()
        {
            if (!m_HasPath || m_Stopped) { m_Velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = Flat(m_Destination - pos);
            float dist = to.magnitude, step = speed * Time.deltaTime;
            if (dist <= Mathf.Max(stoppingDistance, 0.001f)) { m_Velocity = Vector3.zero; if (dist <= 0.001f) m_HasPath = false; return; }
            Vector3 next = dist <= step ? new Vector3(m_Destination.x, pos.y, m_Destination.z) : pos + to / dist * step;
            Terrain t = Terrain.activeTerrain;
            next.y = t != null ? t.GetPosition().y + t.SampleHeight(next) + baseOffset : m_Destination.y;
            m_Velocity = Time.deltaTime > 0f ? (next - pos) / Time.deltaTime : Vector3.zero;
            if (updatePosition) transform.position = next;
            if (updateRotation && to.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(to);
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution = 33;
    }

    public class Terrain : Behaviour
    {
        /// <summary>The height of the flat ground above the terrain's position.</summary>
        public float height;
        public TerrainData terrainData = new TerrainData();
        public static Terrain activeTerrain { get { foreach (Object o in Engine.FindObjects(typeof(Terrain))) if (((Terrain)o).enabled) return (Terrain)o; return null; } }
        public static Terrain[] activeTerrains { get { return Array.ConvertAll(FindObjectsOfType(typeof(Terrain)), o => (Terrain)o); } }
        /// <summary>
        /// The ground is flat at the fixed height whatever the position, while Unity samples the
        /// heightmap.
        /// </summary>
        public float SampleHeight(Vector3 worldPosition) { return height; }
        public Vector3 GetPosition() { return transform.position; }
    }
}
