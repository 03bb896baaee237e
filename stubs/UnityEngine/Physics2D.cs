// Stand-in for the Unity engine: 2D physics (bodies and colliders keep their values; nothing is simulated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public bool isKinematic;

        // A force acts for one fixed step; a kinematic body is not moved by forces.
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
                velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The shape's corner points in the collider's own space.
        internal abstract Vector2[] Outline();

        // The world-space box around the shape: the points through the transform's scale, rotation and position.
        internal bool WorldBox(out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            Vector2[] outline = Outline();
            if (outline.Length == 0) return false;
            Vector3 scale = transform.lossyScale;
            for (int i = 0; i < outline.Length; i++)
            {
                Vector2 p = transform.position + transform.rotation * Vector3.Scale(outline[i], scale);
                min = i == 0 ? p : new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = i == 0 ? p : new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] Outline()
        {
            Vector2 h = size / 2f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] Outline()
        {
            return new[] { new Vector2(-radius, -radius), new Vector2(radius, -radius), new Vector2(radius, radius), new Vector2(-radius, radius) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Vector2[] Outline() => points;
    }

    // What OnCollisionEnter2D receives: the other object's collider.
    public class Collision2D
    {
        readonly Collider2D collider;
        public GameObject gameObject => collider.gameObject;

        public Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public static class Physics2D
    {
        // Enabled colliders of active objects whose world box overlaps the box with corners a and b.
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b)
        {
            Vector2 min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            Vector2 max = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            var found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                if (c.enabled && c.WorldBox(out Vector2 cmin, out Vector2 cmax)
                    && cmin.x <= max.x && min.x <= cmax.x && cmin.y <= max.y && min.y <= cmax.y)
                    found.Add(c);
            }
            return found.ToArray();
        }
    }
}
