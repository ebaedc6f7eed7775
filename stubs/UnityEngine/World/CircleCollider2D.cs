// Stand-in for UnityEngine.CircleCollider2D (Unity engine): a circle in world space.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>The radius in world units: scaled by the larger axis of the lossy scale, as Unity does.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector2 scale = AbsScale;
                return radius * Mathf.Max(scale.x, scale.y);
            }
        }

        internal override void WorldBox(out Vector2 min, out Vector2 max)
        {
            Vector2 center = WorldCenter;
            float r = WorldRadius;
            min = new Vector2(center.x - r, center.y - r);
            max = new Vector2(center.x + r, center.y + r);
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            float r = WorldRadius;
            return (point - WorldCenter).sqrMagnitude <= r * r;
        }

        internal override float RayEntry(Vector2 origin, Vector2 direction, out Vector2 normal)
        {
            normal = Vector2.zero;
            Vector2 center = WorldCenter;
            float r = WorldRadius;
            Vector2 toOrigin = origin - center;
            if (toOrigin.sqrMagnitude <= r * r)
            {
                normal = -direction;
                return 0f;
            }
            float b = Vector2.Dot(toOrigin, direction);
            float c = toOrigin.sqrMagnitude - r * r;
            float discriminant = b * b - c;
            if (discriminant < 0f)
            {
                return -1f;
            }
            float t = -b - Mathf.Sqrt(discriminant);
            if (t < 0f)
            {
                return -1f;
            }
            Vector2 hit = origin + direction * t;
            normal = (hit - center).normalized;
            return t;
        }
    }
}
