// Stand-ins for Unity's physics (colliders, LayerMask, Physics.OverlapSphere, trigger messages)
// and for NavMeshComponents (NavMeshSurface, NavMesh.SamplePosition, a NavMeshAgent that walks
// a straight line).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string name) => Array.IndexOf(Host.layers, name);
        /// <summary>
        /// An unknown name adds 1 &lt;&lt; -1, the sign bit, and a repeated name is added twice,
        /// while Unity skips unknown names and ORs the layers.
        /// </summary>
        public static int GetMask(params string[] names) => names.Sum(n => 1 << NameToLayer(n));
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        /// <summary>How far the point lies outside the collider.</summary>
        internal abstract float Distance(Vector3 point);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(transform.lossyScale.x, Math.Max(transform.lossyScale.y, transform.lossyScale.z));
        internal override float Distance(Vector3 point) => Math.Max(0, Vector3.Distance(point, transform.position) - worldRadius);
    }

    /// <summary>The bounds of its MeshFilter's mesh, placed at its position.</summary>
    public class MeshCollider : Collider
    {
        internal override float Distance(Vector3 point)
        {
            Mesh mesh = GetComponent<MeshFilter>()?.mesh;
            if (mesh == null) return float.MaxValue;
            Vector3 p = point - transform.position;
            Vector3 q = new Vector3(Math.Clamp(p.x, mesh.min.x, mesh.max.x), Math.Clamp(p.y, mesh.min.y, mesh.max.y), Math.Clamp(p.z, mesh.min.z, mesh.max.z));
            return Vector3.Distance(p, q);
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] All() => Host.Live().SelectMany(g => g.components.OfType<Collider>()).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            All().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Distance(position) <= radius).ToArray();

        static bool Overlap(Collider a, Collider b) =>
            a is SphereCollider s ? b.Distance(s.transform.position) <= s.worldRadius : b is SphereCollider && Overlap(b, a);

        /// <summary>Sends OnTriggerEnter and OnTriggerExit to the scripts of both objects.</summary>
        internal static void Step()
        {
            // Here a pair needs only one trigger, while Unity also needs a Rigidbody on one of the
            // two objects before it sends trigger messages.
            Collider[] all = All();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Except(touching)) { Host.Message(a.gameObject, "OnTriggerEnter", b); Host.Message(b.gameObject, "OnTriggerEnter", a); }
            foreach (var (a, b) in touching.Except(now)) { Host.Message(a.gameObject, "OnTriggerExit", b); Host.Message(b.gameObject, "OnTriggerExit", a); }
            touching = now;
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshCollectGeometry { RenderMeshes, PhysicsColliders }
    public enum CollectObjects { All, Volume, Children }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshSurface : Behaviour
    {
        public NavMeshCollectGeometry useGeometry;
        public CollectObjects collectObjects;
        public LayerMask layerMask = -1;
        internal readonly List<Vector3[]> triangles = new List<Vector3[]>();

        /// <summary>Bakes the triangles of the mesh colliders it collects, in world space.</summary>
        public void BuildNavMesh()
        {
            triangles.Clear();
            var colliders = collectObjects == CollectObjects.Children ? GetComponentsInChildren<MeshCollider>() : FindObjectsOfType<MeshCollider>();
            foreach (var c in colliders.Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Mesh mesh = c.GetComponent<MeshFilter>().mesh;
                for (int i = 0; i < mesh.triangles.Length; i += 3)
                    triangles.Add(Enumerable.Range(i, 3).Select(k => c.transform.TransformPoint(mesh.vertices[mesh.triangles[k]])).ToArray());
            }
            NavMesh.surfaces.Add(this);
        }
    }

    public static class NavMesh
    {
        internal static readonly HashSet<NavMeshSurface> surfaces = new HashSet<NavMeshSurface>();

        /// <summary>The nearest baked point: straight above or below, else a triangle's corner.</summary>
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = float.MaxValue;
            surfaces.RemoveWhere(s => !s);
            foreach (var t in surfaces.SelectMany(s => s.triangles))
            {
                Vector3 a = t[0], b = t[1], c = t[2];
                float d = (b.z - c.z) * (a.x - c.x) + (c.x - b.x) * (a.z - c.z);
                float u = ((b.z - c.z) * (source.x - c.x) + (c.x - b.x) * (source.z - c.z)) / d;
                float v = ((c.z - a.z) * (source.x - c.x) + (a.x - c.x) * (source.z - c.z)) / d;
                var points = u >= 0 && v >= 0 && u + v <= 1 ? new[] { a * u + b * v + c * (1 - u - v) } : t;
                foreach (var p in points)
                    if (Vector3.Distance(source, p) < best) { best = Vector3.Distance(source, p); hit.position = p; }
            }
            return best <= maxDistance;
        }
    }

    /// <summary>Walks a straight line to its destination at its speed, on the baked ground.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool isStopped;
        public Vector3 velocity { get; private set; }
        public bool hasPath { get; private set; }
        Vector3 destination;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            if (!NavMesh.SamplePosition(target, out NavMeshHit hit, 5, -1)) return false;
            destination = hit.position;
            return hasPath = true;
        }

        internal override void Tick()
        {
            velocity = Vector3.zero;
            if (!enabled || !hasPath || isStopped || remainingDistance <= stoppingDistance && stoppingDistance > 0) return;
            Vector3 from = transform.position, move = destination - from;
            if (move.magnitude <= speed * Time.deltaTime) hasPath = false;
            else move = move.normalized * speed * Time.deltaTime;
            Vector3 to = from + move;
            if (NavMesh.SamplePosition(to, out NavMeshHit ground, 2, -1)) to.y = ground.position.y;
            transform.position = to;
            velocity = (to - from) / Time.deltaTime;
            if (move != Vector3.zero) transform.rotation = Quaternion.LookRotation(new Vector3(move.x, 0, move.z), Vector3.up);
        }
    }
}
