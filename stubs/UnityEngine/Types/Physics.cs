// Stand-in for UnityEngine's colliders, Rigidbody2D and the Physics/Physics2D queries: a query answers from the
// enabled colliders on the active objects of the scene, each taken as an axis-aligned box (or circle) from its
// transform's position and scale (rotation is not taken into account). Nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    // The components of a type on the scene's active objects (prefab assets left out).
    internal static class SceneQuery
    {
        public static List<T> Active<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The world-space box that the queries test.
        public abstract Bounds bounds { get; }

        // The point of that box nearest to the position (the position itself when inside).
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return new Vector3(System.Math.Clamp(position.x, min.x, max.x), System.Math.Clamp(position.y, min.y, max.y), System.Math.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 world = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z));
                return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), world);
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // The world-space centre of the shape.
        internal Vector2 worldCenter
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        // Distance along a unit direction at which a circle of this radius, moving from origin, first touches the
        // shape (0 when it starts touching), or a negative value when it never does. point is the contact.
        internal abstract float Sweep(Vector2 origin, Vector2 dir, float radius, out Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override float Sweep(Vector2 origin, Vector2 dir, float radius, out Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = worldCenter;
            Vector2 half = new Vector2(System.Math.Abs(size.x * s.x) * 0.5f, System.Math.Abs(size.y * s.y) * 0.5f);
            // The box grown by the radius, tested against the centre's path.
            var grown = new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(half.x * 2f + radius * 2f, half.y * 2f + radius * 2f, 1f));
            float t;
            point = Vector2.zero;
            if (!grown.IntersectRay(new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(dir.x, dir.y, 0f)), out t))
            {
                return -1f;
            }
            Vector2 at = origin + dir * t;
            point = new Vector2(Mathf.Clamp(at.x, c.x - half.x, c.x + half.x), Mathf.Clamp(at.y, c.y - half.y, c.y + half.y));
            return t;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override float Sweep(Vector2 origin, Vector2 dir, float castRadius, out Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = worldCenter;
            float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            float reach = r + castRadius;
            point = Vector2.zero;
            Vector2 m = origin - c;
            float t;
            if (m.sqrMagnitude <= reach * reach)
            {
                t = 0f;
            }
            else
            {
                float b = m.x * dir.x + m.y * dir.y;
                float disc = b * b - (m.sqrMagnitude - reach * reach);
                if (b > 0f || disc < 0f)
                {
                    return -1f;
                }
                t = -b - Mathf.Sqrt(disc);
            }
            Vector2 at = origin + dir * t - c;
            point = c + (at.sqrMagnitude > 0f ? at.normalized * r : Vector2.zero);
            return t;
        }
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    // Keeps its velocity; nothing moves it.
    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float dt = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            velocity = velocity + force * (dt / mass);
        }
    }

    public static class Physics
    {
        // Every live collider on the masked layers that the ray meets within maxDistance, in no particular order.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in SceneQuery.Active<Collider>())
            {
                float d;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.IntersectRay(ray, out d) && d <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
                }
            }
            return hits.ToArray();
        }
    }

    public static class Physics2D
    {
        // The first live 2D collider on the masked layers that a circle moving from origin along direction touches
        // within distance; collider is null when there is none.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in SceneQuery.Active<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector2 point;
                float t = c.Sweep(origin, dir, radius, out point);
                if (t >= 0f && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { point = point, distance = t, collider = c };
                }
            }
            return best;
        }
    }
}
