// Stand-in for Unity's physics (UnityEngine): every active collider in the scene is a sphere around its transform,
// and casts answer from those spheres, nearest first. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Cast is shared by Raycast, SphereCastAll and Linecast; it tests the ray or swept sphere
    /// against each enabled collider on an active object whose layer is in the mask, and sorts the
    /// hits by distance.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Environment" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
    }

    public struct Bounds
    {
        public Vector3 center;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float Radius => 0.5f;
        /// <summary>
        /// Only the center is set here, so extents and size stay zero, unlike Unity, whose bounds
        /// enclose the collider's shape.
        /// </summary>
        public Bounds bounds => new Bounds { center = transform.position };
        public Vector3 ClosestPoint(Vector3 position) =>
            transform.position + Vector3.ClampMagnitude(position - transform.position, Radius);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Adds the force straight to velocity at once, unlike Unity, which by default scales it by
        /// mass over the physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public static class Physics
    {
        static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            Vector3 dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (GameObject g in SceneManager.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).ToList())
                foreach (Collider c in g.components.OfType<Collider>())
                {
                    if (!c.enabled || (c.isTrigger && query == QueryTriggerInteraction.Ignore))
                        continue;
                    Vector3 center = c.transform.position;
                    float reach = c.Radius + radius;
                    float along = Vector3.Dot(center - origin, dir);
                    float across = (center - origin).sqrMagnitude - along * along;
                    if (across > reach * reach)
                        continue;
                    float half = System.MathF.Sqrt(reach * reach - across);
                    float t = along - half;
                    if (along + half < 0 || (t < 0 && radius == 0))
                        continue;
                    t = System.MathF.Max(t, 0);
                    if (t > maxDistance)
                        continue;
                    Vector3 normal = (origin + dir * t - center).normalized;
                    hits.Add(new RaycastHit { point = origin + dir * t - normal * radius, normal = normal, distance = t, collider = c });
                }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = Cast(origin, 0, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, radius, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Raycast(start, end - start, Vector3.Distance(start, end), layerMask);
    }
}
