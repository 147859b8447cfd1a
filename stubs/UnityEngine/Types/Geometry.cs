// Stand-in for UnityEngine's Rect, Bounds, Ray, RaycastHit, RaycastHit2D and LayerMask: plain geometry values.
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        // Min edges inside, max edges outside.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }

    // An axis-aligned box.
    public struct Bounds
    {
        Vector3 m_center;
        Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
        public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        // Slab test: true when the ray meets the box, with the distance along the ray to the entry point (0 when it starts inside).
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            float near = 0f;
            float far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : (i == 1 ? ray.origin.y : ray.origin.z);
                float d = i == 0 ? ray.direction.x : (i == 1 ? ray.direction.y : ray.direction.z);
                float a = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z);
                float b = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < a || o > b)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (a - o) / d;
                float t2 = (b - o) / d;
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }

    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }

        public Vector3 GetPoint(float distance)
        {
            return m_origin + m_direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Always goes by the collider; Unity's RaycastHit.transform gives the transform of the
        /// hit's rigidbody when there is one, and the collider's only otherwise.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        /// <summary>
        /// Always goes by the collider; Unity's RaycastHit2D.transform first looks for the hit's
        /// rigidbody and gives its transform.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        // The layer names of the project's settings: the engine's built-in ones and the game's own from 8 on.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Ground", "Water", "Touchable", "Collision_Touchable", "Collision", "Stackable", "Mountable", "Mountable_Stackable",
            "Stackable_Touchable", "Mountable_Stackable_Touchable", "Place_Selected", "Overlay", "Overlay_Touchable", "Character", "GUI", "GUIHud",
            "GUI3D", "GUIOverlay", null, null, null, null, null, null,
        };

        // The layer's index, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}
